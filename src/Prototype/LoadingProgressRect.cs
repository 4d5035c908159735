/*
 * Stretches this RectTransform with load progress by moving its right anchor: 0.5 spans the left
 * half of the parent. It resets to zero width on enable.
 */
using UnityEngine;

namespace Prototype {

	[RequireComponent(typeof(RectTransform))]
	public class LoadingProgressRect : MonoBehaviour
	{
		/// <summary>
		/// This field hides the inherited transform property and holds the RectTransform instead.
		/// </summary>
		private RectTransform transform;

		void Awake()
		{
			transform = GetComponent<RectTransform>();
		}

		void OnEnable()
		{
			OnLoadProgressChange(0f);
			SceneLoader.OnLoadProgressChange += OnLoadProgressChange;
		}

		void OnDisable()
		{
			SceneLoader.OnLoadProgressChange -= OnLoadProgressChange;
		}

		void OnLoadProgressChange(float percent)
		{
			transform.anchorMax = new Vector2(percent, 1f);
		}
	}
}
