/*
 * Shows and hides a panel together with its blocker, either by scaling the panel with DOTween or
 * by setting its scale at once. While shown, it registers with ExternalLinksManager if
 * contains_external_links is set. Enabling hides it instantly and subscribes to CanvasBlocker
 * clicks, which by default hide it with animation. Disabling unsubscribes and drops any link.
 * Subclasses can override the show/hide step, the animation and the activation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Prototype
{
    public class DialoguePanel : MonoBehaviour, IExternalLink
    {
        public bool contains_external_links = false;

        public RectTransform pannel;
        public GameObject blocker;
        public float anim_duration = 0.2f;
        public Ease easing = Ease.InCubic;

        /// <summary>
        /// Holds the requested state, set before any animation, so it already reads false while a
        /// hide tween is still running.
        /// </summary>
        protected bool pannel_shown;
        private Tween pannel_tween;

        protected virtual void OnEnable()
        {
            ShowPannel(false, false);
            CanvasBlocker.OnClick += OnBlockerClick;
        }

        protected virtual void OnDisable()
        {
            CanvasBlocker.OnClick -= OnBlockerClick;
            // The link is only removed if the panel was shown, matching CreateLink in ShowPannel.
            if (pannel_shown) DestroyLink();
        }

        public void ShowPanel()
        {
            ShowPannel(true, true);
        }

        protected virtual void OnBlockerClick()
        {
            ShowPannel(false, true);
        }

        protected virtual void ShowPannel(bool param, bool use_tween = true)
        {
            pannel_shown = param;
            AnimatePanel(param, use_tween);
            if (pannel_shown)
                CreateLink();
            else
                DestroyLink();
        }

        protected virtual void AnimatePanel(bool show, bool use_tween)
        {
            // A tween still running from the last call would finish over this one.
            pannel_tween.Kill();
            if (use_tween)
            {
                // When showing, the objects are activated before the tween so the scale-up is
                // visible. When hiding, they stay active until OnComplete turns them off.
                if (show)
                    ActivatePanelObjects(show);                
                // SetUpdate(true) runs the tween on unscaled time, so it still plays when
                // timeScale is zero.
                TweenParams tp = new TweenParams().SetEase(easing).SetUpdate(true);
                if (!show)
                    tp.OnComplete(DeactivatePanelObjects);
                pannel_tween = TweenAnimation(show, tp);
            }
            else
            {
                NoTweenAction(show);
                ActivatePanelObjects(show);
            }
        }

        /// <summary>
        /// Scales the panel to 1 or 0 over anim_duration. With the default 0.2, a hide shrinks the
        /// panel to nothing in 0.2 s and then deactivates it.
        /// </summary>
        protected virtual Tweener TweenAnimation(bool show, TweenParams tParams)
        {
            return pannel.DOScale(show ? 1 : 0, anim_duration).SetAs(tParams);
        }

        protected virtual void NoTweenAction(bool show)
		{
            pannel.localScale = show ? Vector3.one : Vector3.zero;
        }

        protected virtual void ActivatePanelObjects(bool param)
        {
            pannel.gameObject.SetActive(param);
            blocker.SetActive(param);
        }

        protected void DeactivatePanelObjects()
        {
            ActivatePanelObjects(false);
        }

        #region IExternalLink

        public bool IsStatic { get { return false; } }

        /// <summary>
        /// The external link manager can only close the panel, and does so without animation; a
        /// request to show is ignored.
        /// </summary>
        void IExternalLinkView.Show(bool param)
        {
            if (!param)
                ShowPannel(false, false);
        }

        public void CreateLink()
        {
            if (contains_external_links)
                ExternalLinksManager.AddLink(this);
        }

        public void DestroyLink()
        {
            if (contains_external_links)
                ExternalLinksManager.DeleteLink(this);
        }

        #endregion
    }
}
