/*
 * Relays a blocker object's state through static events: OnCanvasLocked(true) on enable,
 * OnCanvasLocked(false) on disable, and OnClick for each pointer click. Listeners such as
 * DialoguePanel subscribe statically, so any active blocker reaches all of them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Prototype {

    public class CanvasBlocker : MonoBehaviour, IPointerClickHandler
    {
        public static event Callback OnCanvasLocked;
        public static event ActionCallback OnClick;

        public delegate void Callback(bool locked);
        public delegate void ActionCallback();

        void OnEnable()
        {
            if (OnCanvasLocked != null)
                OnCanvasLocked(true);
        }

        void OnDisable()
        {
            if (OnCanvasLocked != null)
                OnCanvasLocked(false);
        }

        void Action()
        {
            if (OnClick != null)
                OnClick();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Action();
        }
    }
}
