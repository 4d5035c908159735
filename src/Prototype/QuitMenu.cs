/*
 * Quit confirmation menu. Start hides it by deactivating the backdrop object, disabling the panel
 * raycaster, making the backdrop fully transparent and moving the panel 1000 units up. Escape and
 * Cancel both call ShowMenu, and OK quits the application. OnMenuAnimationComplete ends the moving
 * state and turns the backdrop off after a hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Prototype
{
    public partial class QuitMenu : MonoBehaviour
    {
        /// <summary>
        /// isMoving marks a running menu animation; menuShown is the current menu state.
        /// </summary>
        bool isMoving, menuShown;
        public GraphicRaycaster PanelRaycaster;
        public GameObject BackObject;
        public RectTransform QuitMenuPanel;
        public Image BackPanel;
        Vector2 MenuShift = new Vector2(0.0f, 1000.0f);
        float TargetAlpha = 0.8f;
        float AnimationDuration = 0.25f;
        Sequence seq;

        public void ProcessKey(KeyCode key)
        {
            if (key == KeyCode.Escape)
                ShowMenu();
        }

        void Awake()
        {
            
        }

        void Start()
        {
            BackObject.SetActive(false);
            PanelRaycaster.enabled = false;
            BackPanel.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            QuitMenuPanel.localPosition = MenuShift;
            isMoving = menuShown = false;
        }

        void OnEnable()
        {
            // Escape must be registered with KeyListener before OnKeyPressed reports it.
            KeyListener.AddKey(KeyCode.Escape);
            KeyListener.OnKeyPressed += ProcessKey;
        }

        void OnDisable()
        {
            KeyListener.OnKeyPressed -= ProcessKey;
        }

        public void OkPressed()
        {
			Application.Quit ();
        }

        public void CancelPressed()
        {
            ShowMenu();
        }

        void OnMenuAnimationComplete()
        {
            isMoving = false;
            // The backdrop is turned off only once a hide has finished, so it stays visible while
            // the menu animates out.
            if (!menuShown)
            {
                BackObject.SetActive(false);
            }
        }
    }
}
