/*
 * Shows or hides a busy indicator built from the ProcessIndicator prefab through CheckUIAgent.
 * Both methods do nothing when CheckUIAgent reports the agent is not ready. BackgroundProcess
 * drives it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype
{
	public class ProcessIndicator : AgentObject<ProcessIndicator>
	{
		const string prefab_path = "ProcessIndicator";

		public static void Show()
		{
			bool agent_ready = CheckUIAgent(prefab_path, false);
			if(agent_ready)
				agent.gameObject.SetActive(true);
		}

		public static void Hide()
		{
			bool agent_ready = CheckUIAgent(prefab_path, false);
			if (agent_ready)
				agent.gameObject.SetActive(false);
		}
	}
}
