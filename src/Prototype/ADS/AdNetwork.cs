namespace Prototype.ADS
{
	/// <summary>
	/// The networks the providers serve; their names are what AdsInterop reports availability under.
	/// </summary>
	public enum AdNetwork
	{
		HighGAD,
		MidGAD,
		HomeAds
	}
}
