// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), older public API shape: only what
// GoogleAdsProvider and Prototype.ADS.AdSize call. No network: an ad with a unit id loads at once
// (its loaded event fires), an empty unit id fails to load; a loaded banner shows itself and prints
// so, showing an interstitial prints it and its closing follows.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize(0, 0);

		private readonly int width;
		private readonly int height;

		public AdSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public override string ToString()
		{
			return this == SmartBanner ? "smart banner" : width + "x" + height;
		}
	}

	public enum AdPosition
	{
		Bottom,
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		private readonly string unit_id;
		private readonly AdSize size;
		private readonly AdPosition position;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			unit_id = adUnitId;
			size = adSize;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			if (string.IsNullOrEmpty(unit_id))
			{
				if (OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "no ad unit id" });
				return;
			}
			Debug.Log("Ads: banner " + unit_id + " (" + size + ") shown at " + position);
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		private readonly string unit_id;
		private bool loaded;

		public InterstitialAd(string adUnitId)
		{
			unit_id = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			if (string.IsNullOrEmpty(unit_id))
			{
				if (OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "no ad unit id" });
				return;
			}
			loaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>
		/// A loaded interstitial is shown once; the player closing it follows at once.
		/// </summary>
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			Debug.Log("Ads: interstitial " + unit_id + " shown");
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
		}
	}
}
