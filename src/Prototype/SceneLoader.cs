using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace Prototype
{
	/// <summary>
	/// Scene names, as the build knows them. Loader is the first scene of the build.
	/// </summary>
	public enum Scenes
	{
		Loader
	}

	/// <summary>
	/// Switches scenes once the preloaded work is done, reporting progress from 0 to 1 meanwhile.
	/// </summary>
	public static class SceneLoader
	{
		public static event Action<float> OnLoadProgressChange;

		static List<LoadableObject> loadables = new List<LoadableObject>();

		public static void AddLoadable(LoadableObject loadable)
		{
			loadables.Add(loadable);
		}

		public static void RemoveLoadable(string identifier)
		{
			loadables.RemoveAll(loadable => loadable.identifier == identifier);
		}

		public static string GetStringCurrentScene()
		{
			return SceneManager.GetActiveScene().name;
		}

		/// <summary>
		/// Runs on the persistent coroutine host, so it survives the scene it leaves. With nothing
		/// left to load, the scene loads within this call.
		/// </summary>
		public static void SwitchToScene(Scenes scene)
		{
			CoroutineHandler.Start(SwitchRoutine(scene));
		}

		static IEnumerator SwitchRoutine(Scenes scene)
		{
			// Work already done or already running is not started again.
			for (int i = 0; i < loadables.Count; i++)
				loadables[i].LoadAsync();
			// Progress is the mean over the loadables, a finished one counting as 1.
			while (loadables.Exists(loadable => !loadable.isDone))
			{
				ReportProgress(loadables.Average(loadable => loadable.isDone ? 1f : loadable.progress));
				yield return null;
			}
			ReportProgress(1f);
			SceneManager.LoadScene(scene.ToString());
		}

		static void ReportProgress(float progress)
		{
			if (OnLoadProgressChange != null)
				OnLoadProgressChange(progress);
		}
	}
}
