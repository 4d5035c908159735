using System;

namespace Prototype.ADS
{
	/// <summary>
	/// Providers raise these with their network's name and whether an ad of that type is ready;
	/// AdEventsListener subscribes to them.
	/// </summary>
	public static class AdsInterop
	{
		public static Action<string, bool> OnBannerEvent;

		public static Action<string, bool> OnInterstitialEvent;

		public static Action<string, bool> OnNativeEvent;

		public static Action<string, bool> OnRewardedEvent;
	}
}
