/*
 * Fades a canvas and all of its child text and image faders in or out as one unit. Show and Hide
 * ignore calls while a transition is running. _Waiter delays a show by _duration of unscaled time,
 * sets every child alpha to its starting value, locks the buttons, starts the fades and waits
 * until no child is still InProcess. At the end a hidden canvas is disabled and a shown one gets
 * its buttons back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum VisibilityState { Hiden, Shown, InProcess }

public enum GUIWindow { Menu, Game, Pause, Lose }

public class BaseCanvas : MonoBehaviour
{
	public GUIWindow type;
	public VisibilityState visibility = VisibilityState.Hiden;
	[SerializeField] private float _duration = 0.25f;
	private Canvas _canvas;
	private List<TextFade> _texts;
	private List<ImageFade> _images;
	private List<CustomButton> _buttons;

	public event Action<BaseCanvas> OnStartShow;

	void Awake()
	{
		InitComponents();
		// Children are gathered only once, here, so faders or buttons added later are never faded
		// or locked.
		InitComponentsValues();
	}

	private void InitComponents()
	{
		_canvas = GetComponent<Canvas>();
		_texts = GetComponentsInChildren<TextFade>().ToList();
		_images = GetComponentsInChildren<ImageFade>().ToList();
		_buttons = GetComponentsInChildren<CustomButton>().ToList();
	}

	private void InitComponentsValues()
	{
		foreach (var t in _texts)
		{
			t.SetDuration(_duration);
		}
		foreach (var i in _images)
		{
			i.SetDuration(_duration);
		}
	}

	public void Show()
	{
		if (visibility == VisibilityState.InProcess) return;

		// Setting the opposite state first tells _Waiter which way to go. Hiden here makes a show
		// wait _duration first, for example 0.25 s, so a canvas being hidden can fade out before
		// this one appears.
		SetState(VisibilityState.Hiden);
		StartCoroutine(_Waiter(VisibilityState.Shown));
	}

	public void Hide()
	{
		if (visibility == VisibilityState.InProcess) return;

		SetState(VisibilityState.Shown);
		StartCoroutine(_Waiter(VisibilityState.Hiden));
	}

	private IEnumerator _Waiter(VisibilityState newVisibility)
	{
		float time = 0;

		if (visibility == VisibilityState.Hiden)
		{
			while (time < _duration)
			{
				time += Time.unscaledDeltaTime;
				yield return null;
			}
		}

		OnWaiterStart();

		foreach (var t in _texts)
		{
			t.SwitchFade(newVisibility);
		}
		foreach (var i in _images)
		{
			i.SwitchFade(newVisibility);
		}

		yield return new WaitWhile(() => _texts.Any((t) => t.visibility == VisibilityState.InProcess) ||
										 _images.Any((i) => i.visibility == VisibilityState.InProcess));

		SetState(newVisibility);
		OnWaiterComplete();
	}

	private void OnWaiterStart()
	{
		// The starting alpha is 0 when showing and 1 when hiding, so every fade covers the full
		// range whatever alpha the child had.
		float value = (visibility == VisibilityState.Hiden ? 0 : 1);
		if (visibility == VisibilityState.Hiden)
		{
			_canvas.enabled = true;
			if (OnStartShow != null)
			{
				OnStartShow(this);
			}
		}
		foreach (var t in _texts)
		{
			t.SetFade(value);
		}
		foreach (var i in _images)
		{
			i.SetFade(value);
		}
		SetButtonsInteractible(false);
		SetState(VisibilityState.InProcess);
	}

	private void OnWaiterComplete()
	{
		if (visibility == VisibilityState.Hiden)
		{
			_canvas.enabled = false;
			return;
		}
		SetButtonsInteractible(true);
	}

	private void SetButtonsInteractible(bool interactible)
	{
		foreach (var b in _buttons)
		{
			Button button = b.GetButton();
			button.interactable = interactible;
		}
	}

	private void SetState(VisibilityState state)
	{
		visibility = state;
	}

	public List<CustomButton> GetButtons()
	{
		return _buttons;
	}
}
