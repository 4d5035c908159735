/*
 * Shows the shared current score in the attached Text, optionally tinted a light yellow, with the
 * original color restored on every update.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentScoreIndicator : MonoBehaviour
{
	private Text _text;
	private Color _startColor;
	private Color _specialColor;

	private void Awake() {
		_text = GetComponent<Text>();
	}

	private void Start() {
		_startColor = _text.color;
		_specialColor = new Color(1f, 1f, 0.35f, 1f); 
	}

	public void UpdateScore(bool specialColor = false) {
		// Resets first, so a special tint from an earlier call never carries over.
		ResetColor();

		_text.text = CounterPoint.currentCountPoints.ToString();

		if(specialColor) {
			SetSpecialColor();
		}
	}

	private void SetSpecialColor() {
		_text.color = _specialColor;
	}

	public void ResetColor() {
		_text.color = _startColor;
	}
}
