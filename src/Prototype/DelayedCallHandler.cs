/*
 * Schedules callbacks after a delay through CoroutineHandler, in unscaled real time or in scaled
 * game time. They run either on the shared agent (undestroyable true) or on the scene-bound host,
 * which is stopped with its scene. Invoke is an extension on any object that chooses between the
 * two timing modes. StopDelayedCall cancels through CoroutineHandler.Stop.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Prototype
{
	public static class DelayedCallHandler
	{
		/// <summary>
		/// Only errors are logged; other messages are dropped.
		/// </summary>
		public static void LogMessage(string message, bool error = false)
		{
			if (error)
				Debug.LogError("@ DelayedCallHandler @ " + message);
		}

		public static Coroutine DelayedCall(Action callback, float t, bool undestroyable = true)
		{
			return undestroyable ? CoroutineHandler.Start(WaitAndExecute(callback, t))
				: CoroutineHandler.StartOnScene(WaitAndExecute(callback, t));
		}

		static IEnumerator WaitAndExecute(Action callback, float t)
		{
			// t becomes an absolute deadline: a 2 s delay started at unscaled time 10 fires on the
			// first frame at or after 12, whatever the timeScale.
			t += Time.unscaledTime;
			while (Time.unscaledTime < t)
				yield return null;
			callback();
		}

		public static Coroutine DelayedCallScaled(Action callback, float t, bool undestroyable = true)
		{
			return undestroyable ? CoroutineHandler.Start(WaitAndExecuteScaled(callback, t))
				: CoroutineHandler.StartOnScene(WaitAndExecuteScaled(callback, t));
		}

		static IEnumerator WaitAndExecuteScaled(Action callback, float t)
		{
			// WaitForSeconds counts scaled time, so with timeScale 0 the callback never fires
			// until time resumes.
			yield return new WaitForSeconds(t);
			callback();
		}

		public static void StopDelayedCall(Coroutine call)
		{
			CoroutineHandler.Stop(call);
		}

		/// <summary>
		/// The defaults differ from DelayedCall: without flags, Invoke uses scaled time and the
		/// scene-bound host.
		/// </summary>
		public static Coroutine Invoke(this object empty, Action callback, float delay, bool ignore_time_scale = false, bool undestroyable = false)
		{
			return ignore_time_scale ? DelayedCall(callback, delay, undestroyable)
				: DelayedCallScaled(callback, delay, undestroyable);
		}
	}
}
