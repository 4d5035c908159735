/*
 * Any collider tagged Ball that enters this trigger is reported with FallBehindField(true).
 */
using UnityEngine;

public class BallsCatcher : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Ball")
		{
			Ball ball = other.GetComponent<Ball>();
			ball.FallBehindField(true);
		}
	}
}
