// Stand-in for the Unity engine's physics: rigidbodies under gravity, sphere and box colliders, enter messages for new
// overlaps, and dynamic spheres pushed out of solid colliders. A plain step, not a physics engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        bool kinematic;
        internal bool posed;
        internal Vector3 lastPosition;
        internal Quaternion lastRotation;

        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;

        // Switching kinematic clears the velocity.
        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                velocity = Vector3.zero;
            }
        }

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// Sets the rotation at once here, unlike Unity, which moves the body to it during the next
        /// physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (kinematic) return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
            // The velocity changes at once here, unlike Unity, which applies added forces during
            // the next physics step.
            velocity += force;
        }

        // The speed of a point of this body over the last step: how a kinematic body hands its motion on.
        internal Vector3 PointVelocity(Vector3 point, float dt)
        {
            if (!kinematic) return velocity;
            if (!posed) return Vector3.zero;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            return (point - (lastPosition + lastRotation * local)) / dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    /// <summary>
    /// Carries only the other object and collider, unlike Unity's Collision, which also has contact
    /// points and relative velocity.
    /// </summary>
    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static List<Collider> Colliders() { return Engine.All<Collider>().FindAll(c => c.enabled); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0
                && Penetration(position, radius, c, out _) > 0f).ToArray();
        }

        // How deep a sphere reaches into a collider (0 when apart), and the way out of it.
        static float Penetration(Vector3 centre, float radius, Collider other, out Vector3 normal)
        {
            if (other is SphereCollider sphere)
            {
                Vector3 d = centre - sphere.WorldCenter;
                float distance = d.magnitude;
                normal = distance > 1e-6f ? d / distance : Vector3.up;
                return Mathf.Max(0f, radius + sphere.WorldRadius - distance);
            }
            BoxCollider box = (BoxCollider)other;
            Quaternion rotation = box.transform.rotation;
            Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) / 2f;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            Vector3 local = Quaternion.Inverse(rotation) * (centre - box.transform.TransformPoint(box.center));
            Vector3 closest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            if (closest != local)
            {
                Vector3 d = local - closest;
                normal = rotation * d.normalized;
                return Mathf.Max(0f, radius - d.magnitude);
            }
            // The centre is inside the box: out through the nearest face.
            float dx = half.x - Mathf.Abs(local.x), dy = half.y - Mathf.Abs(local.y), dz = half.z - Mathf.Abs(local.z);
            Vector3 axis = dx < dy && dx < dz ? new Vector3(Mathf.Sign(local.x), 0f, 0f)
                : dy < dz ? new Vector3(0f, Mathf.Sign(local.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(local.z));
            normal = rotation * axis;
            return radius + Mathf.Min(dx, Mathf.Min(dy, dz));
        }

        static bool IsDynamic(Rigidbody body) { return body != null && !body.isKinematic; }

        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = Engine.All<Rigidbody>();
            foreach (Rigidbody body in bodies)
            {
                if (body.isKinematic) continue;
                body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
            }

            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a is SphereCollider)) (a, b) = (b, a);
                    // Pairs without a sphere, such as two boxes, never collide or send messages
                    // here, unlike Unity.
                    if (!(a is SphereCollider sphere)) continue;
                    Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if (bodyA != null && bodyA == bodyB) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? bodyA == null && bodyB == null : !IsDynamic(bodyA) && !IsDynamic(bodyB)) continue;

                    float depth = Penetration(sphere.WorldCenter, sphere.WorldRadius, b, out Vector3 normal);
                    if (depth <= 0f) continue;
                    now.Add((a, b));
                    if (!trigger) Separate(bodyA, bodyB, normal, depth, sphere.WorldCenter - normal * sphere.WorldRadius, dt);
                    // Only enter messages are sent here; Unity also sends Stay and Exit messages
                    // for triggers and collisions.
                    if (touching.Contains((a, b))) continue;
                    if (trigger)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject, collider = b });
                        Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject, collider = a });
                    }
                }
            }
            touching = now;

            foreach (Rigidbody body in bodies)
            {
                body.posed = true;
                body.lastPosition = body.transform.position;
                body.lastRotation = body.transform.rotation;
            }
        }

        // A dynamic sphere (a) leaves the other collider along the normal and loses its speed into it; a moving
        // kinematic body hands it its own motion. Two dynamic bodies share the way out and the speed.
        static void Separate(Rigidbody a, Rigidbody b, Vector3 normal, float depth, Vector3 point, float dt)
        {
            if (!IsDynamic(a))
            {
                (a, b) = (b, a);
                normal = -normal;
            }
            bool both = IsDynamic(b);
            Vector3 other = b == null ? Vector3.zero : b.PointVelocity(point, dt);
            float approach = Vector3.Dot(a.velocity - other, normal);
            a.transform.position += normal * (both ? depth / 2f : depth);
            if (both) b.transform.position -= normal * (depth / 2f);
            if (approach >= 0f) return;
            a.velocity -= normal * (both ? approach / 2f : approach);
            if (both) b.velocity += normal * (approach / 2f);
        }

        static void Send(Collider collider, string message, object argument)
        {
            foreach (MonoBehaviour b in collider.GetComponents<MonoBehaviour>())
            {
                if (b.awoken && !b.destroyed) Engine.Send(b, message, argument);
            }
        }
    }
}
