using UnityEngine;
using System;
using System.Collections.Generic;

namespace Prototype
{
    /// <summary>
    /// Raises OnKeyPressed on the frame a listed key goes down. Keys stay listed once added.
    /// </summary>
    public class KeyListener : AgentObject<KeyListener>
    {
        /// <summary>
        /// Subscribing makes sure the agent exists, so listed keys are checked every frame.
        /// </summary>
        public static event Action<KeyCode>         OnKeyPressed    { add { CheckAgent(); keyPressed += value; }
                                                                      remove { keyPressed -= value; } }
        private static Action<KeyCode>              keyPressed;
        private static List<KeyCode>                keys = new List<KeyCode>();

        /// <summary>
        /// A key is listed once, however many callers add it.
        /// </summary>
        public static void AddKey(KeyCode key)
        {
            if (!keys.Contains(key))
                keys.Add(key);
        }

        void Update()
        {
            // By index, so a listener may add keys while this runs.
            for (int i = 0; i < keys.Count; i++)
                if (Input.GetKeyDown(keys[i]) && keyPressed != null)
                    keyPressed(keys[i]);
        }
    }
}
