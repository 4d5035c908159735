/*
 * Adapts GoogleAdsProvider to the HighGAD network, supplying its network tag and the names of its
 * banner and interstitial ID parameters.
 */
using UnityEngine;

namespace Prototype.ADS
{
	public class HighGoogleAdsProvider : GoogleAdsProvider
	{
		private const string banner_param = "HIGHGAD_BANNER_ID";

		private const string interstitial_param = "HIGHGAD_INTERSTITIAL_ID";

		private string[] necessary_params = new string[]
		{
			banner_param,
			interstitial_param
		};

		private AdNetwork net = AdNetwork.HighGAD;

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

		/// <summary>
		/// Returns the field's array itself, not a copy, so any change a caller makes persists
		/// across calls.
		/// </summary>
		public override string[] GetNecessaryParams()
		{
			return this.necessary_params;
		}
	}
}
