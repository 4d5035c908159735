/*
 * Runs a LoadableObject as a coroutine on CoroutineHandler. A bare IEnumerator is first wrapped in
 * ProcessInstruction. Every running instance is tracked in one static list, which prevents
 * duplicate identifiers and controls ProcessIndicator. Start returns early for a finished loadable
 * or an identifier that is already running; otherwise it may show the indicator, registers the
 * process and starts it. The indicator is hidden whenever the list becomes empty, either when
 * GetEnumerator reaches its end or through Abort.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prototype
{
	public class BackgroundProcess : IEnumerable
	{
		/// <summary>
		/// Shared by all instances: it holds the processes currently running and is the only thing
		/// checked to decide when to hide the indicator.
		/// </summary>
		static List<BackgroundProcess> processes = new List<BackgroundProcess>();

		public readonly LoadableObject loadable;
		public Coroutine operation;

		Scenes[] necessary_for_scenes;

		public BackgroundProcess(LoadableObject loadable)
		{
			this.loadable = loadable;
		}

		public BackgroundProcess(IEnumerator instruction, string identifier)
		{
			loadable = new ProcessInstruction(instruction, identifier);
		}

		public BackgroundProcess Start(bool load_indicator = true)
		{
			if (loadable.isDone)
				return this;
			// A second Start with an identifier that is already running returns without starting,
			// so each identifier runs at most once at a time.
			for (int i = 0; i < processes.Count; i++)
				if (processes[i].loadable.identifier == loadable.identifier)
					return this;
			if (load_indicator)
				ProcessIndicator.Show();
			processes.Add(this);
			operation = CoroutineHandler.Start(GetEnumerator());
			return this;
		}

		public BackgroundProcess SetNecessaryAll()
		{
			if (loadable.isDone) return this;
			necessary_for_scenes = new Scenes[0];
			return this;
		}

		public BackgroundProcess SetNecessaryFor(Scenes[] necessary_for_scenes)
		{
			if (loadable.isDone) return this;
			this.necessary_for_scenes = necessary_for_scenes;
			return this;
		}

		public BackgroundProcess ClearNecessaryAll()
		{
			if (loadable.isDone) return this;
			necessary_for_scenes = null;
			return this;
		}

		/// <summary>
		/// Disposes the loadable, stops the coroutine and removes only the first process with this
		/// identifier. A null or empty identifier, or one that is not running, does nothing.
		/// </summary>
		public static void Abort(string identifier)
		{
			if(string.IsNullOrEmpty(identifier))
				return;
			for (int i = 0; i < processes.Count; i++)
			{
				if(processes[i].loadable.identifier == identifier)
				{
					processes[i].loadable.Dispose();
					CoroutineHandler.Stop(processes[i].operation);
					processes[i].operation = null;
					processes.RemoveAt(i);
					if(processes.Count == 0)
						ProcessIndicator.Hide();
					break;
				}
			}
		}

		/// <summary>
		/// Unlike the static Abort, this works on this instance even if it was never started.
		/// OnStop then removes it from the list and may hide the indicator.
		/// </summary>
		public BackgroundProcess Abort()
		{
			loadable.Dispose();
			CoroutineHandler.Stop(operation);
			OnStop();
			return this;
		}

		public IEnumerator GetEnumerator()
		{
			// Yielding the loadable's enumerator makes Unity run it as a nested coroutine and
			// resume here only after it completes, so OnStop runs once loading ends.
			yield return loadable.GetEnumerator();
			OnStop();
		}

		void OnStop()
		{
			operation = null;
			processes.Remove(this);
			if (processes.Count == 0)
				ProcessIndicator.Hide();
		}

		/// <summary>
		/// Adapts a raw IEnumerator to LoadableObject, using the given key as its identifier so the
		/// two can be deduplicated and aborted alike.
		/// </summary>
		class ProcessInstruction : LoadableObject
		{
			IEnumerator instruction;

			public ProcessInstruction(IEnumerator instruction, string key) : base(key)
			{
				this.instruction = instruction;
			}

			protected override IEnumerator GetInstruction()
			{
				return instruction;
			}
		}
	}
}
