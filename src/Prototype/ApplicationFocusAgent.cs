/*
 * Forwards Unity's application focus message to static subscribers; adding a handler first makes
 * sure the agent exists, since only a live component receives OnApplicationFocus.
 */
using UnityEngine;
using System;

namespace Prototype
{
    public class ApplicationFocusAgent : AgentObject<ApplicationFocusAgent>
    {
        public static event Action<bool>            Event                   { add { CheckAgent(); applicationFocus += value; } 
                                                                              remove { applicationFocus -= value; } }
        private static Action<bool>                 applicationFocus;

        void OnApplicationFocus(bool focus)
        {
            if (applicationFocus != null) applicationFocus(focus);
        }
    }
}
