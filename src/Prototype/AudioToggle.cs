/*
 * Binds a toggle to the music, sounds or vibration setting in GameSettings, chosen by ToggleType.
 * A checked toggle means the feature is off. Enabling the object reads the current setting into
 * the toggle, and later value changes write the inverted value back.
 */
using UnityEngine;

namespace Prototype
{
    public class AudioToggle : ToggleButton
    {
        public enum Toggles
        {
            Music,
            Sounds,
            Vibro
        }

        public Toggles ToggleType;

        private bool active;

        protected override void Awake()
        {
            base.Awake();
        }

        void OnEnable()
        {
            SetValues();
        }

        void SetValues()
        {
            // active is cleared while SetToggle runs, so a change raised while the toggle is
            // loaded from settings is not written back to GameSettings.
            active = false;
            bool toggle = false;
            switch (ToggleType)
            {
                case Toggles.Music:
                    toggle = !GameSettings.IsMusicEnabled();
                    break;
                case Toggles.Sounds:
                    toggle = !GameSettings.IsSoundsEnabled();
                    break;
                case Toggles.Vibro:
                    toggle = !GameSettings.IsVibroEnabled();
                    break;
            }
            SetToggle(toggle);
            active = true;
        }

        /// <summary>
        /// The toggle value is inverted before it is stored: checking the Music toggle (param true)
        /// calls EnableMusic(false). Changes are ignored until SetValues has finished.
        /// </summary>
        protected override void OnValueChanged(bool param)
        {
            if (active)
            {
                switch (ToggleType)
                {
                    case Toggles.Music:
                        GameSettings.EnableMusic(!param);
                        break;
                    case Toggles.Sounds:
                        GameSettings.EnableSounds(!param);
                        break;
                    case Toggles.Vibro:
                        GameSettings.EnableVibro(!param);
                        break;
                }
            }
        }
    }
}
