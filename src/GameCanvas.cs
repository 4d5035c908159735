/*
 * Game-screen canvas: caught balls feed its points counter and progress bar. It also forwards
 * Process to the bar and shows or hides the pause button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCanvas : BaseCanvas
{
	[SerializeField] private CounterPoint _counterPoint;
	[SerializeField] private ProgressBar _progressBar;

	[SerializeField] private Button _pauseButton;

	void OnEnable()
	{
		// The static event outlives this object, so subscribing here and unsubscribing in
		// OnDisable ties scoring to this component being enabled.
		BallsCounter.OnBallCaught += _counterPoint.AddPoint;
		BallsCounter.OnBallCaught += _progressBar.IncreasingValue;
	}

	void OnDisable()
	{
		BallsCounter.OnBallCaught -= _counterPoint.AddPoint;
		BallsCounter.OnBallCaught -= _progressBar.IncreasingValue;
	}

	public void Process()
	{
		_progressBar.Process();
	}

	public void SetButtonsActive(bool enabled)
	{
		_pauseButton.gameObject.SetActive(enabled);
	}

	public ProgressBar GetProgressBar()
	{
		return _progressBar;
	}

	public CounterPoint GetCounterPoint()
	{
		return _counterPoint;
	}
}
