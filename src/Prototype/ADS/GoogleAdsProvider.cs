using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

namespace Prototype.ADS
{
	/// <summary>
	/// Loads a smart banner and an interstitial from the unit ids that its params name, and reports
	/// their availability through AdsInterop under its network's name. A shown interstitial is
	/// replaced by the next one once it closes.
	/// </summary>
	public abstract class GoogleAdsProvider
	{
		private string interstitial_id;

		private BannerView banner;

		private InterstitialAd interstitial;

		public abstract AdNetwork GetNetworkType();

		protected abstract string GetBannerParam();

		protected abstract string GetInterstitialParam();

		public abstract string[] GetNecessaryParams();

		/// <summary>
		/// ad_params maps each param name to its unit id.
		/// </summary>
		public void Init(Dictionary<string, string> ad_params)
		{
			interstitial_id = ad_params[GetInterstitialParam()];
			banner = new BannerView(ad_params[GetBannerParam()], (GoogleMobileAds.Api.AdSize)AdSize.Smart_banner, AdPosition.Bottom);
			banner.OnAdLoaded += (sender, args) => Report(AdsInterop.OnBannerEvent, true);
			banner.OnAdFailedToLoad += (sender, args) => OnFailedToLoad(AdsInterop.OnBannerEvent, args);
			banner.LoadAd(new AdRequest.Builder().Build());
			RequestInterstitial();
		}

		public bool IsInterstitialReady()
		{
			return interstitial != null && interstitial.IsLoaded();
		}

		public void ShowInterstitial()
		{
			interstitial.Show();
		}

		private void RequestInterstitial()
		{
			interstitial = new InterstitialAd(interstitial_id);
			interstitial.OnAdLoaded += (sender, args) => Report(AdsInterop.OnInterstitialEvent, true);
			interstitial.OnAdFailedToLoad += (sender, args) => OnFailedToLoad(AdsInterop.OnInterstitialEvent, args);
			interstitial.OnAdClosed += OnInterstitialClosed;
			interstitial.LoadAd(new AdRequest.Builder().Build());
		}

		private void OnInterstitialClosed(object sender, EventArgs args)
		{
			interstitial.Destroy();
			Report(AdsInterop.OnInterstitialEvent, false);
			RequestInterstitial();
		}

		private void OnFailedToLoad(Action<string, bool> ad_event, AdFailedToLoadEventArgs args)
		{
			Debug.Log(GetNetworkType() + ": ad failed to load: " + args.Message);
			Report(ad_event, false);
		}

		private void Report(Action<string, bool> ad_event, bool available)
		{
			if (ad_event != null)
				ad_event(GetNetworkType().ToString(), available);
		}
	}
}
