/*
 * Adapts GoogleAdsProvider to the HomeAds network, supplying its network tag and the names of its
 * banner and interstitial ID parameters.
 */
using UnityEngine;

namespace Prototype.ADS
{
	public class HomeAdsProvider : GoogleAdsProvider
	{
		/// <summary>
		/// Public twin of banner_param with the same value, letting code outside this class name
		/// the HomeAds banner parameter.
		/// </summary>
		public const string HOMEADS_BANNER_ID = "HOMEADS_BANNER_ID";

		private const string banner_param = "HOMEADS_BANNER_ID";

		private const string interstitial_param = "HOMEADS_INTERSTITIAL_ID";

		private string[] necessary_params = new string[]
		{
			banner_param,
			interstitial_param
		};

		private AdNetwork net = AdNetwork.HomeAds;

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
