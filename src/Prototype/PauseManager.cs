using System;
using UnityEngine;

namespace Prototype
{
    /// <summary>
    /// Pausing stops scaled time and every audio source that does not ignore the listener pause.
    /// </summary>
    public static class PauseManager
    {
        public static event Action<bool> OnPause;

        private static bool paused;

        public static void SetPause(bool pause)
        {
            paused = pause;
            Time.timeScale = pause ? 0f : 1f;
            AudioListener.pause = pause;
            if (OnPause != null)
                OnPause(pause);
        }

        public static bool IsPaused()
        {
            return paused;
        }

        public static void TogglePause()
        {
            SetPause(!paused);
        }
    }
}
