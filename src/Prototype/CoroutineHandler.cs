/*
 * Runs coroutines from static code on one of two hosts. Start uses the agent checked by
 * CheckAgent; StartOnScene uses a lazily created scene object. Stop tries both hosts, so callers
 * need not remember which one started a coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Prototype
{
	public class CoroutineHandler : AgentObject<CoroutineHandler>
	{
		/// <summary>
		/// Host for StartOnScene; ForThisScene clears this field when the host is destroyed.
		/// </summary>
		private static ForThisScene coroutinesOnScene;

		//	Coroutines

		public static Coroutine Start(IEnumerator routine)
		{
			CheckAgent();
			return agent.StartCoroutine(routine);
		}

		public static Coroutine StartOnScene(IEnumerator routine)
		{
			// Unity's bool check is also false for a destroyed object, so a new host is made on
			// first use and again after a scene unload removed the old one.
			if (!coroutinesOnScene)
			{
				GameObject go = new GameObject("CoroutineOnScene");
				coroutinesOnScene = go.AddComponent<ForThisScene>();
			}
			return coroutinesOnScene.StartCoroutine(routine);
		}

		public static void Stop(Coroutine coroutine)
		{
			if(coroutine != null)
			{
				if(agent)
					agent.StopCoroutine(coroutine);
				if(coroutinesOnScene)
					coroutinesOnScene.StopCoroutine(coroutine);
			}
				
		}

		public static void StopAllOnScene()
		{
			if (coroutinesOnScene)
				coroutinesOnScene.StopAllCoroutines();
		}

		public class ForThisScene : MonoBehaviour
		{
			void OnDestroy()
			{
				coroutinesOnScene = null;
			}
		}
	}
}
