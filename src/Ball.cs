/*
 * Runs one ball's jump cycle and reports when the ball leaves the field. Jump adds an upward
 * impulse and starts a coroutine that keeps the state Busy until the ball settles near the height
 * stored by SetStartPosition. FallBehindField stops that coroutine, frees the ball and raises
 * OnFallBehindField. Collisions are told apart by object name to pick a sound.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

using Prototype;
using Prototype.Audio;

public enum BallState { Free, Busy }

public class Ball : MonoBehaviour
{
	/// <summary>
	/// Busy while a jump is under way; BallsCounter only scores balls in this state.
	/// </summary>
	public BallState state = BallState.Free;

	[SerializeField]private float _force = 3.75f;
	private Rigidbody _rigidbody;
	private Vector3 _startPosition;
	private Coroutine _currentCoroutine;

	public event Action<Ball, bool> OnFallBehindField;

	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}

	void OnCollisionEnter(Collision col)
	{
		string collisionName = col.gameObject.name;
		
		if (collisionName == "FieldSurface")
		{
			AudioController.PlaySound("surface_collision", StreamGroup.FX, 1f);
		}
		if (collisionName == "Rod")
		{
			AchivmentsManager.ResetUntouchableCounter();
		
			AudioController.PlaySound("rod_collision", StreamGroup.FX, 1f);
		}
	}

	public void Jump()
	{
		_rigidbody.AddForce(_force * Vector3.up, ForceMode.Impulse);
		_currentCoroutine = StartCoroutine(_CheckWhenJumpEnd());
	}

	/// <summary>
	/// Time only accumulates on frames where the ball is within 0.1 of the start height, and it is
	/// never reset when the ball rises again. At 60 fps, 16 low frames add up to about 0.266 s,
	/// which passes 0.25 and frees the ball.
	/// </summary>
	private IEnumerator _CheckWhenJumpEnd()
	{
		state = BallState.Busy;
		float time = 0f;
		float needed_time_on_ground = 0.25f;

		while (state == BallState.Busy)
		{
			if ((transform.localPosition.y - _startPosition.y) < 0.1f)
			{
				time += Time.deltaTime;
				if (time > needed_time_on_ground)
				{
					state = BallState.Free;
				}
			}
			yield return null;
		}
	}

	public void SetIsKinematic(bool enabled)
	{
		_rigidbody.isKinematic = enabled;
	}

	public void SetStartPosition(Vector3 position)
	{
		transform.position = position;
		Vector3 localPosition = transform.localPosition;
		// Local y becomes half the local y scale, so a scale of 0.5 gives 0.25. This local
		// position is the baseline for the landing check.
		localPosition.y = transform.localScale.y / 2;
		transform.localPosition = localPosition;
		_startPosition = localPosition;
	}

	public void FallBehindField(bool byLost)
	{
		if (_currentCoroutine != null)
		{
			StopCoroutine(_currentCoroutine);
		}

		state = BallState.Free;
		
		if (OnFallBehindField != null)
		{
			OnFallBehindField(this, byLost);	
		}
	}

	public bool IsVelocitySuitable()
	{
		return _rigidbody.velocity.magnitude < 1f;
	}
}
