using UnityEngine;

namespace Prototype.ADS
{
	/// <summary>
	/// Serves the in-house tier through the same Google ads path, reading its unit ids from the
	/// HOMEADS keys.
	/// </summary>
	public class HomeAdsProvider : GoogleAdsProvider
	{
		/// <summary>
		/// Public so other code can name the banner key; it must match banner_param and
		/// GetBannerParam.
		/// </summary>
		public const string HOMEADS_BANNER_ID = "HOMEADS_BANNER_ID";

		private const string banner_param = "HOMEADS_BANNER_ID";

		private const string interstitial_param = "HOMEADS_INTERSTITIAL_ID";

		private string[] necessary_params = new string[]
		{
			"HOMEADS_BANNER_ID",
			"HOMEADS_INTERSTITIAL_ID"
		};

		private AdNetwork net = AdNetwork.HomeAds;

		public override AdNetwork GetNetworkType()
		{
			AdNetwork result;
			result = this.net;
			return result;
		}

		protected override string GetBannerParam()
		{
			string result;
			result = "HOMEADS_BANNER_ID";
			return result;
		}

		protected override string GetInterstitialParam()
		{
			string result;
			// Must match interstitial_param and the second entry of necessary_params, as nothing
			// ties the repeated literals together.
			result = "HOMEADS_INTERSTITIAL_ID";
			return result;
		}

		public override string[] GetNecessaryParams()
		{
			string[] result;
			result = this.necessary_params;
			return result;
		}
	}
}
