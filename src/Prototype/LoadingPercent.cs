/*
 * Shows SceneLoader's load progress as a percentage in a Text. The text is cleared on enable, and
 * progress is followed only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype
{
	[RequireComponent(typeof(Text))]
	public class LoadingPercent : MonoBehaviour
	{
		private Text percent_field;

		void Awake()
		{
			percent_field = GetComponent<Text>();
		}

		void OnEnable()
		{
			percent_field.text = string.Empty;
			SceneLoader.OnLoadProgressChange += UpdatePercent;
		}

		void OnDisable()
		{
			SceneLoader.OnLoadProgressChange -= UpdatePercent;
		}

		void UpdatePercent(float percent)
		{
			// The P1 format multiplies by 100 and keeps one decimal: 0.456 shows as 45.6 %, with
			// culture-dependent spacing.
			percent_field.text = percent.ToString("P1");
		}
	}
}
