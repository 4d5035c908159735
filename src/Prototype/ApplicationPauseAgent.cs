/*
 * Forwards Unity's application pause message to static subscribers; subscribing creates the agent
 * on first use, so a component exists to receive OnApplicationPause.
 */
using UnityEngine;
using System;

namespace Prototype
{
    public class ApplicationPauseAgent : AgentObject<ApplicationPauseAgent>
    {
        public static event Action<bool>            Event           { add { CheckAgent(); applicationPause += value; }
                                                                      remove { applicationPause -= value; } }
        private static Action<bool>                 applicationPause;

        void OnApplicationPause(bool pause)
        {
            if (applicationPause != null) applicationPause(pause);
        }
    }
}
