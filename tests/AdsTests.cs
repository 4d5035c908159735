/*
 * Tests of the game's ads, built on the inherited GameTest helpers: each test drives the scene
 * with Run commands, then checks the log text in Output, the ready flags that AdEventsListener
 * keeps for each event source and provider, and a private field read through Get. Scene tests
 * depend on the order of their commands, because waits let start-up and timers pass before the
 * clicks.
 */
using Prototype.ADS;
using UnityEngine;
using Xunit;
using EventSource = Prototype.ADS.AdEventsListener.EventSource;

/// <summary>
/// The ads manager and the providers in the game's scene, and the banner sizes.
/// </summary>
public class AdsTests : GameTest
{
    [Fact]
    public void AtStart_EachProviderWithAllItsIds_LoadsABannerAndAnInterstitial_TheOthersAreSkipped()
    {
        Run("wait 0.1");
        Assert.Contains("Ads: HighGAD started", Output);
        Assert.Contains("Ads: MidGAD started", Output);
        Assert.Contains("Ads: HomeAds skipped, HOMEADS_BANNER_ID is not set", Output);
        Assert.Contains("Ads: banner placeholder-highgad-banner (smart banner) shown", Output);

        foreach (EventSource source in new[] { EventSource.Banner, EventSource.Interstitial })
        {
            Assert.True(AdEventsListener.GetAdReady(source)["HighGAD"]);
            Assert.True(AdEventsListener.GetAdReady(source)["MidGAD"]);
            // A provider skipped at start leaves no entry at all rather than a false one, so the
            // key's absence is checked.
            Assert.False(AdEventsListener.GetAdReady(source).ContainsKey("HomeAds"));
        }
    }

    [Fact]
    public void LeavingTheLoseScreen_CountsAGame_AndAnInterstitialShowsOnceEnoughGamesAndTimeHavePassed()
    {
        GameManager manager = Find<GameManager>();
        Run("wait 0.6", "click Play", "wait 0.6");
        for (int game = 1; game <= 3; game++)
        {
            LoseRound();
            Run("click Restart", "wait 0.6");
            // Each restart after a loss adds one to _gameCount, so after game n it reads n.
            Assert.Equal(game, Get<int>(manager, "_gameCount"));
        }
        // Three games alone bring no interstitial.
        Assert.DoesNotContain("interstitial placeholder", Output);

        // The long wait lets the time condition pass, so the next exit to Home shows one.
        Run("wait 50");

        LoseRound();
        Run("click Home");
        Assert.Contains("Ads: interstitial placeholder-highgad-interstitial shown", Output);
        // Showing the interstitial sets the count back to 0, and HighGAD's interstitial is
        // reported ready again afterwards.
        Assert.Equal(0, Get<int>(manager, "_gameCount"));
        Assert.True(AdEventsListener.GetAdReady(EventSource.Interstitial)["HighGAD"]);
    }

    [Fact]
    public void AdSize_ComparesByValue_ConvertsByTheScreensDpi_AndMapsToTheSdkAndBothPlugins()
    {
        Assert.True(new AdSize(320, 50) == AdSize.Standard_banner_320x50);
        Assert.True(new AdSize(320, 50).Equals(AdSize.Standard_banner_320x50));
        Assert.Equal(AdSize.Standard_banner_320x50.GetHashCode(), new AdSize(320, 50).GetHashCode());
        Assert.True(AdSize.Smart_banner != null);
        Assert.True((AdSize)null == null);

        // 320x50 becomes 640x100 pixels, a factor of 2 at the 320 dpi that Screen.dpi reports
        // here; a null size gives the zero vector.
        Assert.Equal(new Vector2(640f, 100f), AdSize.Standard_banner_320x50.ConvertToPixels());
        Assert.Equal(Vector2.zero, AdSize.ConvertToPixels(null));

        // An unlisted 1x1 size casts to the SDK's shared SmartBanner instance, while a known size
        // keeps its width and height.
        Assert.Same(GoogleMobileAds.Api.AdSize.SmartBanner, (GoogleMobileAds.Api.AdSize)new AdSize(1, 1));
        Assert.Equal("728x90", ((GoogleMobileAds.Api.AdSize)AdSize.IAB_leaderboard_728x90).ToString());

        Assert.Equal(AdmobAd.BannerAdType.Tablets_IAB_MRect_300x250, (AdmobAd.BannerAdType)AdSize.IAB_medium_rectangle_300x250);
        Assert.Equal(AdmobAd.BannerAdType.Universal_SmartBanner, (AdmobAd.BannerAdType)AdSize.Smart_banner);
        Assert.Equal(AdmobAdAgent.BannerAdType.Tablets_IAB_SkyScraper_160x600, (AdmobAdAgent.BannerAdType)AdSize.IAB_SkyScraper_160x600);
        // Large_banner_320x100 maps to the agent plug-in's 320x50 banner, and a null size maps to
        // AdmobAd's 320x50 banner.
        Assert.Equal(AdmobAdAgent.BannerAdType.Universal_Banner_320x50, (AdmobAdAgent.BannerAdType)AdSize.Large_banner_320x100);
        Assert.Equal(AdmobAd.BannerAdType.Universal_Banner_320x50, (AdmobAd.BannerAdType)(AdSize)null);
    }
}
