/*
 * Fills the Image on this object with SceneLoader's load progress. The fill is reset to empty on
 * enable, and progress is followed only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype
{
	[RequireComponent(typeof(Image))]
	public class LoadingIndicator : MonoBehaviour
	{
		private Image indicator;

		void Awake()
		{
            indicator = GetComponent<Image>();
		}

		void UpdateIndicator(float progress)
		{
            // fillAmount expects 0..1, so progress is used directly as the fraction filled.
            indicator.fillAmount = progress;
        }

		void OnEnable()
		{
			UpdateIndicator(0f);
			SceneLoader.OnLoadProgressChange += UpdateIndicator;
		}

		void OnDisable()
		{
			SceneLoader.OnLoadProgressChange -= UpdateIndicator;
		}
	}
}
