/*
 * Does the same refresh for the pause screen: the sum and best score indicators update whenever
 * its show fade starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseCanvas : BaseCanvas 
{
	[SerializeField] private SumScoreIndicator _sumScoreIndicator;
	[SerializeField] private BestScoreIndicator _bestScoreIndicator;
	
	public void UpdateCanvasComponents(BaseCanvas baseCanvas)
	{
		_sumScoreIndicator.UpdateScore();
		_bestScoreIndicator.UpdateScore();
	}
}
