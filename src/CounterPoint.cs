/*
 * Keeps the running score of the current game, shows it in the attached Text with a short punch
 * animation, and on each point saves best and total scores to PlayerPrefs and reports leaderboard
 * and achievement progress to GooglePlayServices. AddPoint drives the whole sequence, and the
 * static count is shared with other indicators.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CounterPoint : MonoBehaviour
{
	private Text _text;
	private Tween _tween;

	private Vector3 _punchValue;

	/// <summary>
	/// Static, so every CounterPoint and other readers such as CurrentScoreIndicator see one shared
	/// count.
	/// </summary>
	public static int currentCountPoints = 0;

	private void Awake() {
		_text = GetComponent<Text>();
	}

	private void Start() {
		// Equals (-0.1, -0.1, -0.1), so each punch briefly shrinks the text by a tenth.
		_punchValue = -Vector3.one / 10;

		ResetValues();
	}

	public void AddPoint() {
		currentCountPoints ++;

		UpdateCounter();

		// CheckScores must run first: it increments AllPoints, which CheckAchivments then reads.
		CheckScores();
		CheckAchivments();

		AchivmentsManager.IncrementUntouchableCounter();
	}

	private void CheckScores() {
		int bestScore = PlayerPrefs.GetInt("BestScore");
		int allPoints = PlayerPrefs.GetInt("AllPoints");

		if(bestScore < currentCountPoints) {
			PlayerPrefs.SetInt("BestScore", currentCountPoints);
			// Marks the game as a new best; nothing in this class clears the flag.
			PlayerPrefs.SetInt("IsBestGame", 1);

			GooglePlayServices.Instance.ReportScore(GooglePlayServices.Leaderboards.HighScore,currentCountPoints);
		}

		// The career total grows by one per point, whether or not a new best was set.
		PlayerPrefs.SetInt("AllPoints", allPoints + 1);

		GooglePlayServices.Instance.ReportScore(GooglePlayServices.Leaderboards.HighScoreCareer, allPoints + 1);
	}

	private void CheckAchivments() {
		int totalScore = PlayerPrefs.GetInt("AllPoints");

		// Exact matches only. Because the total rises by one per point, each milestone is hit
		// once, e.g. the step from 499 to 500 reports TotalScore500.
		switch(totalScore) {
			case 500:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.TotalScore500,100f);
			break;
			case 1000:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.TotalScore1000,100f);
			break;
			case 5000:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.TotalScore5000,100f);
			break;
			case 10000:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.TotalScore10000,100f);
			break;
			case 25000:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.TotalScore25000,100f);
			break;
			case 100000:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.TotalScore100000,100f);
			break;
		}

		switch(currentCountPoints) {
			case 50:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.HighScore50,100f);
			break;
			case 100:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.HighScore100,100f);
			break;
			case 200:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.HighScore200,100f);
			break;
			case 300:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.HighScore300,100f);
			break;
			case 500:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.HighScore500,100f);
			break;
			case 1000:
				GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.HighScore1000,100f);
			break;
		}
	}

	public void UpdateCounter() {
		_text.text = currentCountPoints.ToString();

		// Completes any running punch first, so a new punch starts from the finished scale instead
		// of stacking on a half-scaled text.
		_tween.Kill(true);

		_tween = _text.transform.DOPunchScale(_punchValue, 0.5f);
	}

	public void ResetValues() {
		currentCountPoints = 0;
		UpdateCounter();
	}
}
