/*
 * Before the first scene loads, sets up DOTween with safe mode, verbose logging, and capacity for
 * 200 tweeners and 10 sequences.
 */
using UnityEngine;

namespace Prototype
{
	public static class DOTweenInit
	{
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		public static void InitDefault()
		{
			DG.Tweening.DOTween.Init(false, true, DG.Tweening.LogBehaviour.Verbose).SetCapacity(200, 10);
		}
	}
}
