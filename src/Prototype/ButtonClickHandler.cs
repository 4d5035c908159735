/*
 * Base for button behaviours. Awake caches the RectTransform and Button and routes clicks to the
 * virtual OnButtonClick that subclasses override. It also sets any Animator to unscaled time so it
 * keeps animating when timeScale is zero, and centres the pivot if center_pivot is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype {

	[RequireComponent(typeof(Button))]
	public class ButtonClickHandler : MonoBehaviour
	{
		protected Button button;
        protected RectTransform rectTransform;

        public bool center_pivot = true;

        protected virtual void Awake()
		{
            rectTransform = GetComponent<RectTransform>();
            button = GetComponent<Button>();
            button.onClick.AddListener(OnButtonClick);
            Animator anm = GetComponent<Animator>();
            if (anm != null)
                anm.updateMode = AnimatorUpdateMode.UnscaledTime;
            if (center_pivot)
            {
                RectTransformUtils.CenterPivot(rectTransform);
            }
		}

		protected virtual void OnButtonClick()
		{

		}
	}
}
