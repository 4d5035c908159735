/*
 * Adapts GoogleAdsProvider to the MidGAD network, supplying its network tag and its banner and
 * interstitial parameter names.
 */
using UnityEngine;

namespace Prototype.ADS
{
	public class MidGoogleAdsProvider : GoogleAdsProvider
	{
		private const string banner_param = "MIDGAD_BANNER_ID";

		private const string interstitial_param = "MIDGAD_INTERSTITIAL_ID";

		/// <summary>
		/// Both keys reported as required; GetNecessaryParams hands out this array itself, so edits
		/// by callers persist.
		/// </summary>
		private string[] necessary_params = new string[]
		{
			banner_param,
			interstitial_param
		};

		private AdNetwork net = AdNetwork.MidGAD;

		public override AdNetwork GetNetworkType()
		{
			return this.net;
		}

		protected override string GetBannerParam()
		{
			return banner_param;
		}

		protected override string GetInterstitialParam()
		{
			return interstitial_param;
		}

		public override string[] GetNecessaryParams()
		{
			return this.necessary_params;
		}
	}
}
