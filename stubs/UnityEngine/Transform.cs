// Stand-in for the Unity engine: Transform and RectTransform, a plain hierarchy of local poses.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 p = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(worldScale.x / p.x, worldScale.y / p.y, worldScale.z / p.z);
            }
            Engine.ActiveChanged(gameObject, was);
        }

        /// <summary>
        /// On an object without a parent this does nothing here, while Unity moves a root object to
        /// the top of its scene's hierarchy.
        /// </summary>
        public void SetAsFirstSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform != null) point = parentTransform.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotation) * (point - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        internal virtual void CopyPose(Transform from)
        {
            localPosition = from.localPosition;
            localRotation = from.localRotation;
            localScale = from.localScale;
        }

        // AddComponent<RectTransform> replaces the plain Transform, as the engine does.
        internal void MoveTo(Transform other)
        {
            other.CopyPose(this);
            other.parentTransform = parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            foreach (Transform child in children)
            {
                child.parentTransform = other;
                other.children.Add(child);
            }
            children.Clear();
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        // The position of the pivot from the anchors, kept as the local position's x and y.
        public Vector2 anchoredPosition
        {
            // Unity works out localPosition from anchoredPosition, the anchors, the pivot and the
            // parent's rect; here the two share x and y whatever the anchors are.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        internal override void CopyPose(Transform from)
        {
            base.CopyPose(from);
            if (!(from is RectTransform rect)) return;
            anchorMin = rect.anchorMin;
            anchorMax = rect.anchorMax;
            pivot = rect.pivot;
            sizeDelta = rect.sizeDelta;
        }
    }
}
