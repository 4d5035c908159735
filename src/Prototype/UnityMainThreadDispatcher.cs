/*
 * Lets other threads queue work for Unity's main thread. Enqueue adds a coroutine to a locked
 * static queue, and the agent's Update starts every queued item each frame. Plain actions are
 * wrapped in a coroutine that calls them as soon as it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Prototype
{
	public class UnityMainThreadDispatcher : AgentObject<UnityMainThreadDispatcher>
	{
		private static readonly Queue<IEnumerator> _executionQueue = new Queue<IEnumerator>();

		public void Update()
		{
			lock (_executionQueue)
			{
				// The queue is drained while holding the lock, so an Enqueue arriving meanwhile
				// blocks and its item starts on the next frame.
				while (_executionQueue.Count > 0)
					StartCoroutine(_executionQueue.Dequeue());
			}
		}

		public static void Enqueue(IEnumerator action)
		{
			CheckAgent();
			lock (_executionQueue)
			{
				_executionQueue.Enqueue(action);
			}
		}

		public static void Enqueue(System.Action action)
		{
			Enqueue(ActionWrapper(action));
		}
		static IEnumerator ActionWrapper(System.Action a)
		{
			a();
			yield return null;
		}
	}
}
