// Stand-in for the Unity engine: the object registry, the messages sent by name, cloning and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        internal static bool inFrame;
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // ---- Messages ----

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name);
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo method = FindMessage(b.GetType(), name);
            if (method == null) return;
            try
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                foreach (GameObject go in Tree(child.gameObject)) yield return go;
            }
        }

        internal static List<T> All<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
            }
            return found;
        }

        static void Broadcast(string name, params object[] args)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>())
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, name, args);
            }
        }

        // Sent to every behaviour of the active objects, as the device sends them to the whole application.
        internal static void SendToAll(string name, object arg)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>())
            {
                if (b.awoken && !b.destroyed) Send(b, name, arg);
            }
        }

        // ---- Life cycle ----

        internal static Component AddComponent(GameObject go, Type type, bool withRequired)
        {
            if (withRequired)
            {
                foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
                {
                    if (go.GetComponent(required.type) == null) AddComponent(go, required.type, true);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            if (c is Transform t)
            {
                go.transform.MoveTo(t);
                go.components[0] = t;
                go.transform = t;
                return t;
            }
            go.components.Add(c);
            if (!loading && go.activeInHierarchy && c is MonoBehaviour b) Activate(b);
            return c;
        }

        static void Activate(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabledFlag && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour b)
        {
            Coroutines.StopAll(b);
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Send(b, "OnDisable");
        }

        internal static void ActivateTree(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (Component c in root.components.ToArray())
            {
                if (c is MonoBehaviour b) Activate(b);
            }
            foreach (Transform child in root.transform.children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        static void DeactivateTree(GameObject root)
        {
            foreach (Component c in root.components.ToArray())
            {
                if (c is MonoBehaviour b) Deactivate(b);
            }
            foreach (Transform child in root.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (loading || was == go.activeInHierarchy) return;
            if (was) DeactivateTree(go);
            else ActivateTree(go);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (loading || !(behaviour is MonoBehaviour b) || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabledFlag) Activate(b);
            else if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                foreach (GameObject g in Tree(go).ToList())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b) Deactivate(b);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Coroutines.StopAll(b);
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- Instantiate: a deep copy of the hierarchy and of the components' serialized values ----

        internal static T Clone<T>(T original, Transform parent, bool worldSpace) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            if (parent != null) copy.transform.SetParent(parent, worldSpace);
            else
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }
            loading = wasLoading;
            if (!loading) ActivateTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.active = source.active;
            map[source] = go;
            foreach (Component c in source.components)
            {
                map[c] = c.GetType() == typeof(Transform) ? go.transform : AddComponent(go, c.GetType(), false);
            }
            go.transform.CopyPose(source.transform);
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool ownType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (field.IsInitOnly) continue;
                    // Fields holding a UnityEvent are not copied in this stub, so a clone's events
                    // keep only what its constructor gives them; Unity copies an event's
                    // persistent listeners into the clone.
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType)) continue;
                    // A public field marked NonSerialized is still copied in this stub, while
                    // Unity leaves such a field out of a clone.
                    if (!engineType && !ownType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    field.SetValue(to, MapValue(field.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
        }

        static object MapValue(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Any other reference value, such as a Dictionary or an object of a plain serializable
            // class, is returned as it is, so the clone shares that object with the original;
            // Unity gives the clone its own copy of a serializable class and does not copy a
            // Dictionary at all.
            return value;
        }

        // ---- Scenes ----

        static bool initialized;

        internal static void LoadScene(Action build)
        {
            if (!initialized)
            {
                initialized = true;
                // Only BeforeSceneLoad initializers are ever run in this stub, so methods with any
                // other load type never run, including AfterSceneLoad, the attribute's default;
                // Unity runs those after the first scene loads.
                RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.persistent) DestroyNow(go);
            }
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) ActivateTree(go);
            }
        }

        static void RunInitializers(RuntimeInitializeLoadType type)
        {
            // The game's assemblies are those that use the engine; they are followed through their references.
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                Assembly assembly = queue.Dequeue();
                if (!seen.Add(assembly.FullName)) continue;
                if (assembly != typeof(Object).Assembly && !assembly.GetReferencedAssemblies().Any(a => a.Name == "UnityEngine")) continue;
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    if (!seen.Contains(reference.FullName)) queue.Enqueue(Assembly.Load(reference));
                }
                foreach (Type t in assembly.GetTypes())
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a != null && a.loadType == type) m.Invoke(null, null);
                    }
                }
            }
        }

        // ---- The player loop ----

        static void CallStarts()
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>())
            {
                if (b.awoken && !b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        // One frame of 1/60 s: fixed steps with physics, then the input handed in, Update, coroutines, LateUpdate,
        // the audio clock and the destroys at frame end.
        internal static void RunFrame(Action input = null)
        {
            inFrame = true;
            Time.BeginFrame();
            CallStarts();
            while (Time.BeginFixedStep())
            {
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.EndFixedStep();
            CallStarts();
            input?.Invoke();
            Broadcast("Update");
            Coroutines.Tick();
            Broadcast("LateUpdate");
            foreach (AudioSource source in All<AudioSource>()) source.Advance(Time.unscaledDeltaTime);
            FlushDestroys();
            Input.Clear();
            inFrame = false;
            SceneManagement.SceneManager.LoadPending();
        }
    }
}
