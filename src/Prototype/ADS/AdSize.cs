/*
 * Describes ad banner sizes as width and height in dp, compared by value, with preset sizes, pixel
 * conversion, and explicit conversions to the Google Mobile Ads size and to the two plugin
 * BannerAdType enums. The 1x1 Smart_banner is a marker that each conversion checks before falling
 * back to the plain width and height or to a default banner type. Equality through ==, != and
 * Equals and the hash code all depend only on w and h.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using AdmobAdAgent;
using AdmobAd;

namespace Prototype.ADS
{
    public class AdSize
    {
        /// <summary>
        /// Width in density-independent pixels; ConvertToPixels scales it by screen density.
        /// </summary>
        public readonly int w;

        public readonly int h;

        public AdSize(int w, int h)
        {
            this.w = w;
            this.h = h;
        }

        /// <summary>
        /// The 1x1 size is not a real banner size; conversions match it to the smart-banner
        /// options, and any new AdSize(1, 1) matches too, because comparison is by value.
        /// </summary>
        public static readonly AdSize Smart_banner = new AdSize(1, 1);
        public static readonly AdSize Standard_banner_320x50 = new AdSize(320, 50);
        public static readonly AdSize Large_banner_320x100 = new AdSize(320, 100);
        public static readonly AdSize IAB_medium_rectangle_300x250 = new AdSize(300, 250);
        public static readonly AdSize IAB_fullsize_banner_468x60 = new AdSize(468, 60);
        public static readonly AdSize IAB_leaderboard_728x90 = new AdSize(728, 90);
        public static readonly AdSize IAB_SkyScraper_160x600 = new AdSize(160, 600);
        public static readonly AdSize Native_banner_minimal_320x80 = new AdSize(320, 80);


        /// <summary>
        /// Two nulls are equal through ReferenceEquals, and one null against a non-null is unequal,
        /// so the enum conversions can compare a null size safely.
        /// </summary>
        public static bool operator ==(AdSize s1, AdSize s2)
        {
            if (object.ReferenceEquals(s1, s2)) return true;
            if (object.ReferenceEquals(s1, null) || object.ReferenceEquals(s2, null)) return false;
            return s1.w == s2.w && s1.h == s2.h;
        }

        public static bool operator !=(AdSize s1, AdSize s2)
        {
            return !(s1 == s2);
        }

        public Vector2 ConvertToPixels()
        {
            Vector2 size_in_dp = new Vector2(w, h);
            // Uses a 160 dpi baseline, so on a 320 dpi screen the factor is 2 and 320x50 becomes
            // 640x100; if Unity reports a dpi of 0, the result is a zero vector.
            float pixels_per_dp = Screen.dpi / 160f;
            return size_in_dp * pixels_per_dp;
        }

        public static Vector2 ConvertToPixels(AdSize size)
        {
            // A null size gives zero pixels instead of throwing.
            if (object.ReferenceEquals(size, null)) return Vector2.zero;
            return size.ConvertToPixels();
        }

        public Vector2 ToVector2()
        {
            return new Vector2(w, h);
        }

        public static explicit operator Vector2(AdSize size)
        {
            return new Vector2(size.w, size.h);
        }

        public static explicit operator GoogleMobileAds.Api.AdSize(AdSize ad_size)
        {
            // The smart banner maps to the library's SmartBanner constant; every other size,
            // including Large_banner_320x100, is built from its raw width and height.
            if (ad_size == Smart_banner)
                return GoogleMobileAds.Api.AdSize.SmartBanner;
            return new GoogleMobileAds.Api.AdSize(ad_size.w, ad_size.h);
        }

        /// <summary>
        /// Only the six sizes below have their own enum values; Large_banner_320x100,
        /// Native_banner_minimal_320x80, custom sizes and null all fall back to
        /// Universal_Banner_320x50.
        /// </summary>
        public static explicit operator AdmobAdAgent.BannerAdType(AdSize size)
        {
            if (size == IAB_fullsize_banner_468x60)
            {
                return AdmobAdAgent.BannerAdType.Tablets_IAB_Banner_468x60;
            }
            else if (size == IAB_leaderboard_728x90)
            {
                return AdmobAdAgent.BannerAdType.Tablets_IAB_LeaderBoard_728x90;
            }
            else if (size == IAB_medium_rectangle_300x250)
            {
                return AdmobAdAgent.BannerAdType.Tablets_IAB_MRect_300x250;
            }
            else if (size == IAB_SkyScraper_160x600)
            {
                return AdmobAdAgent.BannerAdType.Tablets_IAB_SkyScraper_160x600;
            }
            else if (size == Standard_banner_320x50)
            {
                return AdmobAdAgent.BannerAdType.Universal_Banner_320x50;
            }
            else if (size == Smart_banner)
            {
                return AdmobAdAgent.BannerAdType.Universal_SmartBanner;
            }
            else
                return AdmobAdAgent.BannerAdType.Universal_Banner_320x50;
        }

        /// <summary>
        /// Uses the same mapping and fallback as the AdmobAdAgent conversion, but targets the
        /// AdmobAd enum.
        /// </summary>
        public static explicit operator AdmobAd.BannerAdType(AdSize size)
        {
            if (size == IAB_fullsize_banner_468x60)
            {
                return AdmobAd.BannerAdType.Tablets_IAB_Banner_468x60;
            }
            else if (size == IAB_leaderboard_728x90)
            {
                return AdmobAd.BannerAdType.Tablets_IAB_LeaderBoard_728x90;
            }
            else if (size == IAB_medium_rectangle_300x250)
            {
                return AdmobAd.BannerAdType.Tablets_IAB_MRect_300x250;
            }
            else if (size == IAB_SkyScraper_160x600)
            {
                return AdmobAd.BannerAdType.Tablets_IAB_SkyScraper_160x600;
            }
            else if (size == Standard_banner_320x50)
            {
                return AdmobAd.BannerAdType.Universal_Banner_320x50;
            }
            else if (size == Smart_banner)
            {
                return AdmobAd.BannerAdType.Universal_SmartBanner;
            }
            else
                return AdmobAd.BannerAdType.Universal_Banner_320x50;
        }

        public override string ToString()
        {
            return "(" + w + " : " + h + ")";
        }

        public override bool Equals(object obj)
        {
            // Null or any non-AdSize object is unequal; otherwise the result matches ==.
            if (!(obj is AdSize)) return false;
            AdSize other = (AdSize)obj;
            return w == other.w && h == other.h;
        }

        public override int GetHashCode()
        {
            // Folds w and then h into the hash, so sizes that are equal under Equals give equal
            // hashes.
            var hashCode = -1930607363;
            hashCode = hashCode * -1521134295 + w.GetHashCode();
            hashCode = hashCode * -1521134295 + h.GetHashCode();
            return hashCode;
        }
    }
}
