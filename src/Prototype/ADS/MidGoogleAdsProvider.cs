using UnityEngine;

namespace Prototype.ADS
{
	/// <summary>
	/// Serves Google ads at the mid tier, reporting MidGAD and reading its unit ids from the MIDGAD
	/// keys.
	/// </summary>
	public class MidGoogleAdsProvider : GoogleAdsProvider
	{
		private const string banner_param = "MIDGAD_BANNER_ID";

		private const string interstitial_param = "MIDGAD_INTERSTITIAL_ID";

		/// <summary>
		/// Lists both keys so configuration missing either unit id can be detected before this
		/// provider is used.
		/// </summary>
		private string[] necessary_params = new string[]
		{
			"MIDGAD_BANNER_ID",
			"MIDGAD_INTERSTITIAL_ID"
		};

		private AdNetwork net = AdNetwork.MidGAD;

		public override AdNetwork GetNetworkType()
		{
			AdNetwork result;
			result = this.net;
			return result;
		}

		protected override string GetBannerParam()
		{
			string result;
			// Must stay in step with banner_param and necessary_params, since each holds its own
			// copy of the key.
			result = "MIDGAD_BANNER_ID";
			return result;
		}

		protected override string GetInterstitialParam()
		{
			string result;
			result = "MIDGAD_INTERSTITIAL_ID";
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
