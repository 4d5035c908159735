// Stand-in for the AdmobAdAgent banner plugin: only its banner type enum, with the members that
// Prototype.ADS.AdSize names.
namespace AdmobAdAgent
{
	public enum BannerAdType
	{
		Universal_Banner_320x50,
		Universal_SmartBanner,
		Tablets_IAB_MRect_300x250,
		Tablets_IAB_Banner_468x60,
		Tablets_IAB_LeaderBoard_728x90,
		Tablets_IAB_SkyScraper_160x600,
	}
}
