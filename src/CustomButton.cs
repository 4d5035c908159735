/*
 * Lists the button kinds and ties one of them to a GameObject, exposing its UI Button found in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public enum BType { Play, Medals, Rate, Settings, Ranks, Pause, Resume, Restart, Home, NoAds, LikeUs, TapRestart, Share }

public class CustomButton : MonoBehaviour
{
	public BType type;

	private Button _button;

	private void Awake() {
		_button = GetComponent<Button>();
	}

	public Button GetButton() {
		return _button;
	}
}
