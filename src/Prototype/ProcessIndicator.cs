using UnityEngine;
using UnityEngine.UI;

namespace Prototype
{
	/// <summary>
	/// Shared busy indicator driven by BackgroundProcess. It is shown when a process starts and
	/// hidden when the last one stops.
	/// </summary>
	public class ProcessIndicator : AgentObject<ProcessIndicator>
	{
		const string prefab_path = "ProcessIndicator";

		public static void Show()
		{
			bool new_agent = CheckUIAgent(prefab_path, false);
			if(new_agent)
				agent.gameObject.SetActive(true);
		}

		public static void Hide()
		{
			bool new_agent = CheckUIAgent(prefab_path, false);
			if (new_agent)
				agent.gameObject.SetActive(false);
		}
	}
}
