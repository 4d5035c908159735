/*
 * Lazily builds one GameObject kept across scene loads, holding an EventSystem and, on demand, an
 * overlay canvas. Code can add components or instantiate prefabs under either. Every accessor
 * calls CheckContainer or CheckCanvas first, so both are rebuilt if destroyed. The canvas always
 * makes the container first and is parented to it.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Prototype
{
	public static class ServiceContainer
	{
		static GameObject container;
		static RectTransform canvas_container;

		public static GameObject gameObject { get { CheckContainer(); return container; } }
		public static RectTransform canvas { get { CheckCanvas(); return canvas_container; } }

		public static T AddComponent<T>() where T : MonoBehaviour
		{
			CheckContainer();
			return container.AddComponent<T>();
		}

		public static T AddComponentUI<T>() where T : MonoBehaviour
		{
			CheckCanvas();
			return canvas_container.gameObject.AddComponent<T>();
		}

		public static GameObject Instantiate(GameObject prefab)
		{
			CheckContainer();
			return Object.Instantiate(prefab, container.transform, false);
		}

		public static GameObject InstantiateUI(GameObject prefab, bool add_beginning = false)
		{
			CheckCanvas();
			GameObject go = Object.Instantiate(prefab, canvas_container, false);
			RectTransform rect = go.GetComponent<RectTransform>();
			// The copy's anchored position is set from the prefab's, so it keeps the authored
			// placement inside the service canvas.
			rect.anchoredPosition = prefab.GetComponent<RectTransform>().anchoredPosition;
			// An overlay canvas draws children in sibling order, so the first sibling is drawn
			// beneath the others.
			if(add_beginning)
				rect.SetAsFirstSibling();
			return go;
		}

		static void CheckContainer()
		{
			if (!container)
			{
				container = new GameObject("ServiceContainer");
				// Keeps the container, and everything parented to it, across scene loads.
				Object.DontDestroyOnLoad(container);

				GameObject event_system = new GameObject("EventSystem", typeof(EventSystem));
				event_system.GetComponent<Transform>().SetParent(container.transform, false);

				StandaloneInputModule ESinputModule = event_system.AddComponent<StandaloneInputModule>();
				// Forces the input module to run even when it would not otherwise activate itself.
				ESinputModule.forceModuleActive = true;
			}
		}

		static void CheckCanvas()
		{
			CheckContainer();
			if (!canvas_container)
			{
				GameObject canvas = new GameObject("ServiceCanvas");
				canvas_container = canvas.AddComponent<RectTransform>();
				canvas_container.SetParent(container.transform, false);

				Canvas canvas_comp = canvas.AddComponent<Canvas>();
				canvas_comp.renderMode = RenderMode.ScreenSpaceOverlay;
				// 32767 is the largest sorting order, so this canvas draws over overlay canvases
				// with a lower order.
				canvas_comp.sortingOrder = short.MaxValue;
				CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();								
				scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
				// Expand keeps the whole reference resolution visible by growing the canvas in the
				// wider dimension.
				scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
				canvas.AddComponent<GraphicRaycaster>();
			}
		}
	}
}
