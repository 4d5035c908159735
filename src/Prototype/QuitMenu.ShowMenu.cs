using UnityEngine;
using DG.Tweening;

namespace Prototype
{
    public partial class QuitMenu
    {
        /// <summary>
        /// Slides the panel in, or back up to MenuShift, while the backdrop fades to TargetAlpha
        /// or to 0. Unscaled time keeps it moving during pause; calls while it moves are ignored.
        /// </summary>
        void ShowMenu()
        {
            if (isMoving)
                return;
            isMoving = true;
            menuShown = !menuShown;
            if (menuShown)
                BackObject.SetActive(true);
            // Clicks reach the panel only while it is shown, as in Start.
            PanelRaycaster.enabled = menuShown;

            seq = DOTween.Sequence().SetUpdate(true);
            seq.Append(QuitMenuPanel.DOLocalMove(menuShown ? Vector3.zero : (Vector3)MenuShift, AnimationDuration));
            seq.Join(BackPanel.DOFade(menuShown ? TargetAlpha : 0f, AnimationDuration));
            seq.OnComplete(OnMenuAnimationComplete);
        }
    }
}
