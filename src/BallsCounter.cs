/*
 * Raises the static OnBallCaught when a tagged ball enters this trigger, but only while that ball
 * is Busy, that is, in mid-jump.
 */
using System;
using UnityEngine;

public class BallsCounter : MonoBehaviour
{
	public static event Action OnBallCaught;

	void OnTriggerEnter(Collider other)
	{		
		if (other.tag == "Ball")
		{
			Ball ball = other.GetComponent<Ball>();
			
			if (ball.state == BallState.Busy)
			{
				if (OnBallCaught != null)
				{
					OnBallCaught();
				}
			}
		}
	}
}
