/*
 * Shows the best score saved in PlayerPrefs in the attached Text, refreshed only when UpdateScore
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScoreIndicator : MonoBehaviour
{
	private Text _text;

	private void Awake() {
		_text = GetComponent<Text>();
	}

	public void UpdateScore() {
		_text.text = PlayerPrefs.GetInt("BestScore").ToString();
	}
}
