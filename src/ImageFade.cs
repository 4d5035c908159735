/*
 * Fades one Image's alpha to 0 or 1 with a DOTween sequence and reports InProcess until the tween
 * completes. BaseCanvas sets the duration and polls the visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ImageFade : MonoBehaviour
{
	public VisibilityState visibility;

	private float _duration;
	private Image _image;

	void Awake()
	{
		_image = GetComponent<Image>();
	}

	public void SwitchFade(VisibilityState newVisibility)	
	{
		visibility = VisibilityState.InProcess;
		
		int value = (newVisibility == VisibilityState.Hiden ? 0 : 1);

		Sequence sequence = DOTween.Sequence();
		// Updating on unscaled time lets the fade run regardless of Time.timeScale.
		sequence.SetUpdate(true);
		sequence.Append(_image.DOFade(value, _duration).SetEase(Ease.Linear));
		sequence.OnComplete(() => 
		{
		visibility = newVisibility;});
	}

	public void SetFade(float value)
	{
		Color color = _image.color;
		color.a = value;
		_image.color = color;
	}

	public void SetDuration(float duration)
	{
		_duration = duration;
	}
}
