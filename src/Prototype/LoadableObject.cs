/*
 * Base for identified work that runs once and can be tracked. Subclasses supply GetInstruction,
 * and GetEnumerator runs it, setting isDone when it ends. A second enumeration while isPrepared
 * only waits for isDone, so concurrent consumers share one run; SetAllowLoadAgain allows the next
 * enumeration to run the instruction again. Preload queues the object with SceneLoader, and
 * LoadAsync starts it through BackgroundProcess.
 */
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using AsyncOperation = UnityEngine.AsyncOperation;

namespace Prototype
{
	public abstract class LoadableObject : ILoadable, IEnumerable, IDisposable
	{
		public string identifier { get; private set; }
		public bool isDone { get; private set; }
		/// <summary>
		/// Stays 0 until a subclass assigns load_operation.
		/// </summary>
		public float progress { get { return load_operation != null ? load_operation.progress : 0f; } }

		protected bool isPrepared;

		protected AsyncOperation load_operation;

		public LoadableObject(string identifier)
		{
			this.identifier = identifier;
		}

		protected abstract IEnumerator GetInstruction();

		public LoadableObject Preload()
		{
			SceneLoader.AddLoadable(this);
			return this;
		}

		public BackgroundProcess LoadAsync()
		{
			return new BackgroundProcess(this).Start();
		}

		public static void AbortLoad(string bundle_url)
		{
			BackgroundProcess.Abort(bundle_url);
			SceneLoader.RemoveLoadable(bundle_url);
		}

		public IEnumerator GetEnumerator()
		{
			if (isPrepared)
			{
				while (!isDone) yield return null;
				yield break;
			}
			isDone = false;
			isPrepared = true;
			var instruction = GetInstruction();
			while (instruction.MoveNext()) yield return instruction.Current;
			isDone = true;
			yield break;
		}

		public void SetAllowLoadAgain()
		{
			isPrepared = false;
		}

		/// <summary>
		/// Force instruction to stop execution.
		/// </summary>
		public virtual void Dispose()
		{
			// Setting isDone releases any enumeration waiting in the isPrepared loop.
			isDone = true;
		}

		protected bool IsActiveScene(Scenes scene)
		{
			// Loader is matched by build index 0; every other scene is matched by name.
			if (scene == Scenes.Loader) return SceneManager.GetActiveScene().buildIndex == 0;
			return SceneLoader.GetStringCurrentScene() == scene.ToString();
		}
	}
}
