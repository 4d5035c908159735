using UnityEngine;

namespace Prototype
{
    public static class Vibration
    {
        /// <summary>
        /// Does nothing while the vibration setting is off. Handheld.Vibrate has a fixed length, so
        /// the duration is not passed on.
        /// </summary>
        public static void Vibrate(long milliseconds)
        {
            if (GameSettings.IsVibroEnabled())
                Handheld.Vibrate();
        }
    }
}
