using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves the background image's colour from each of its colours to the next, one step every _stepDuration seconds of
/// play, and back to the first after the last.
/// </summary>
public class BackgroundController : MonoBehaviour
{
	[SerializeField] private Image _background;
	[SerializeField] private Color[] _colors;
	[SerializeField] private float _stepDuration = 10f;

	private float _time;

	public void Process()
	{
		_time += Time.deltaTime;

		float position = _time / _stepDuration;
		int step = Mathf.FloorToInt(position);
		Color from = _colors[step % _colors.Length];
		Color to = _colors[(step + 1) % _colors.Length];
		_background.color = Color.Lerp(from, to, position - step);
	}

	public void ResetBackground()
	{
		_time = 0;
		_background.color = _colors[0];
	}
}
