/*
 * Gives each subclass T one static, lazily created instance; because a static field belongs to
 * each closed generic type, every T keeps its own agent. Awake registers the first instance and
 * removes later duplicates. When no agent exists, the CheckAgent methods have ServiceContainer add
 * T or instantiate a prefab loaded from Resources, and agent is set only by Awake of a T component
 * created this way.
 */
using UnityEngine;

namespace Prototype
{
    public abstract class AgentObject<T> : MonoBehaviour
        where T : AgentObject<T>
    {
        protected static T     agent;

        protected void Awake()
        {
            if(agent)
                Destroy(this);
            else
                agent = this as T;
        }

        protected static void CheckAgent()
        {
            if (!agent)
                ServiceContainer.AddComponent<T>();
        }

        protected static bool CheckAgent(string prefab_path)
        {
            if (!agent)
            {
                GameObject go = Resources.Load<GameObject>(prefab_path);
                if (go)
                    ServiceContainer.Instantiate(go);
                else
                {
                    Debug.LogError(typeof(T).ToString() + ": Prefab not found to path " + prefab_path);
                    return false;
                }
            }

            return true;
        }

        protected static bool CheckUIAgent(string prefab_path, bool add_beginning = false)
        {
            if (!agent)
            {
                GameObject go = Resources.Load<GameObject>(prefab_path);
                if (go)
                    ServiceContainer.InstantiateUI(go, add_beginning);
                else
                {
                    Debug.LogError(typeof(T).ToString() + ": Prefab not found to path " + prefab_path);
                    return false;
                }
            }

            return true;
        }
    }
}
