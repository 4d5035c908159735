/*
 * Refreshes the lose screen's score indicators each time its show starts. It passes whether the
 * stored IsBestGame value equals 1; a missing key reads as 0, meaning not best.
 */
using UnityEngine;

public class LoseCanvas : BaseCanvas 
{
	[SerializeField] private SumScoreIndicator _sumScoreIndicator;
	[SerializeField] private BestScoreIndicator _bestScoreIndicator;
	[SerializeField] private CurrentScoreIndicator _currentPointsIndicator;

	public void UpdateCanvasComponents(BaseCanvas baseCanvas)
	{
		bool isBest = PlayerPrefs.GetInt("IsBestGame") == 1;

		_currentPointsIndicator.UpdateScore(isBest);
		_sumScoreIndicator.UpdateScore();
		_bestScoreIndicator.UpdateScore();
	}
}
