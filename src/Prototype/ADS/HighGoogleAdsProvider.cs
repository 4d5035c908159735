using UnityEngine;

namespace Prototype.ADS
{
	/// <summary>
	/// Serves Google ads at the high tier; only the configuration key names and the reported
	/// network differ from the other Google providers.
	/// </summary>
	public class HighGoogleAdsProvider : GoogleAdsProvider
	{
		private const string banner_param = "HIGHGAD_BANNER_ID";

		private const string interstitial_param = "HIGHGAD_INTERSTITIAL_ID";

		private string[] necessary_params = new string[]
		{
			"HIGHGAD_BANNER_ID",
			"HIGHGAD_INTERSTITIAL_ID"
		};

		private AdNetwork net = AdNetwork.HighGAD;

		public override AdNetwork GetNetworkType()
		{
			AdNetwork result;
			result = this.net;
			return result;
		}

		protected override string GetBannerParam()
		{
			string result;
			// Must stay equal to banner_param and the first entry of necessary_params, since the
			// literal is repeated rather than shared.
			result = "HIGHGAD_BANNER_ID";
			return result;
		}

		protected override string GetInterstitialParam()
		{
			string result;
			result = "HIGHGAD_INTERSTITIAL_ID";
			return result;
		}

		public override string[] GetNecessaryParams()
		{
			string[] result;
			// Returns the same array instance each call, so a caller that writes into it changes
			// the list for every later call.
			result = this.necessary_params;
			return result;
		}
	}
}
