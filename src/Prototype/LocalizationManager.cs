using UnityEngine;

namespace Prototype
{
    public static class LocalizationManager
    {
        /// <summary>
        /// Sounds are read from Resources/Sounds/&lt;name&gt;.
        /// </summary>
        private const string SoundsPath = "Sounds/";

        /// <summary>
        /// Null when no clip has that name.
        /// </summary>
        public static AudioClip GetSound(string snd_name)
        {
            return Resources.Load<AudioClip>(SoundsPath + snd_name);
        }
    }
}
