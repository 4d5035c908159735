/*
 * Fades the alpha of this object's Text with DOTween and keeps visibility at InProcess until the
 * tween finishes; SetFade changes the alpha at once without touching visibility.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TextFade : MonoBehaviour
{
    public VisibilityState visibility;
    [SerializeField] private float _duration;

    private Text _text;


    private void Awake()
    {
        _text = GetComponent<Text>();
    }
    

    public void SwitchFade(VisibilityState newVisibility)
    {
        visibility = VisibilityState.InProcess;
        // Only Hiden fades to 0; every other target state fades to full alpha.
        int val = newVisibility == VisibilityState.Hiden ? 0 : 1;

        var sequence = DOTween.Sequence();
        // Runs on unscaled time, so the fade still plays while Time.timeScale is 0.
        sequence.SetUpdate(true);
        sequence.Append(_text.DOFade(val, _duration).SetEase(Ease.Linear));
        sequence.OnComplete(() => { visibility = newVisibility; });
    }


    public void SetFade(float value)
    {
        Color color = _text.color;
        color.a = value;
        _text.color = color;
    }


    public void SetDuration(float duration)
    {
        _duration = duration;
    }
}
