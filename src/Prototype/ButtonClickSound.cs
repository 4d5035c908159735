/*
 * Plays a click sound and a 10 ms vibration when the Button on this object is clicked, or, if
 * there is no Button, on each value change of a Toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype {

	public class ButtonClickSound : MonoBehaviour
	{
		private const string ClickSound = "Button - Click";

        /// <summary>
        /// This field hides the inherited enabled property, so clearing it mutes clicks while the
        /// component itself stays enabled.
        /// </summary>
        [HideInInspector]
        public bool enabled = true;

        void Awake()
		{
			Button button = GetComponent<Button>();
			if (button)
				button.onClick.AddListener(PlayOnClick);
			else
			{
				Toggle toggleButton = GetComponent<Toggle>();
				if (toggleButton)
					toggleButton.onValueChanged.AddListener(param => PlayOnClick());
			}
		}

		void PlayOnClick()
		{
			if(enabled)
			{
                AudioController.Play(ClickSound).SetIgnorePause(true).Start();
                Vibration.Vibrate(10);
            }
		}
	}
}
