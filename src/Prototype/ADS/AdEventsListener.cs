/*
 * Collects ad availability reports from AdsInterop for four ad kinds: banner, interstitial, native
 * and rewarded. Each kind has its own dictionary that keeps the latest availability per network
 * name. Every report is passed on to OnAdEvent. The static constructor subscribes to AdsInterop.
 * The empty RuntimeInitializeOnLoadMethod is called before the first scene loads, which makes the
 * static constructor run, and so subscription happens at startup instead of on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prototype.ADS {
    public static class AdEventsListener {
        
        //provides info about any ads in event format
        //FYI: this event fires multiple times even when ad status didn't change
        public static Action<string, EventSource, bool> OnAdEvent;
        
        /// <summary>
        /// Keys are network names and values are the last reported availability.
        /// </summary>
        static Dictionary<string, bool> banner_ready = new Dictionary<string, bool>();
        static Dictionary<string, bool> interstitial_ready = new Dictionary<string, bool>();
        static Dictionary<string, bool> native_ready = new Dictionary<string, bool>();
        static Dictionary<string, bool> rewarded_ready = new Dictionary<string, bool>();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void AwakeStatic()
        {
        }

        static AdEventsListener()
        {
            AdsInterop.OnBannerEvent += AdsInterop_OnBannerEvent;
            AdsInterop.OnInterstitialEvent += AdsInterop_OnInterEvent;
            AdsInterop.OnNativeEvent += AdsInterop_OnNativeEvent;
            AdsInterop.OnRewardedEvent += AdsInterop_OnRewardedEvent;
        }

        static void AdsInterop_OnRewardedEvent(string net, bool available)
        {
            AdEvent(net, EventSource.Rewarded, available);
        }
        static void AdsInterop_OnNativeEvent(string net, bool available)
        {
            AdEvent(net, EventSource.Native, available);
        }
        static void AdsInterop_OnInterEvent(string net, bool available)
        {
            AdEvent(net, EventSource.Interstitial, available);
        }
        static void AdsInterop_OnBannerEvent(string net, bool available)
        {
            AdEvent(net, EventSource.Banner, available);
        }

        static void AdEvent(string net, EventSource src, bool available)
        {
            Dictionary<string, bool> dict = GetAdReady(src);
            // The latest report for a network overwrites the earlier one, so each network keeps
            // one entry per ad kind.
            if (!dict.ContainsKey(net))
                dict.Add(net, available);
            else
                dict[net] = available;

            // The event is raised for every report, even when the stored value did not change.
            if (OnAdEvent != null)
                OnAdEvent(net, src, available);
        }

        /// <summary>
        /// Returns true if at least one network last reported this kind as available, and false
        /// when no network has reported yet.
        /// </summary>
        public static bool GetSrcReady(EventSource src)
        {
            bool result = false;
            Dictionary<string, bool> d = GetAdReady(src);
            foreach (KeyValuePair<string, bool> i in d)
            {
                if (i.Value)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        public static Dictionary<string, bool> GetAdReady(EventSource src)
        {
            switch (src)
            {
                case EventSource.Banner: return banner_ready;
                case EventSource.Interstitial: return interstitial_ready;
                case EventSource.Native: return native_ready;
                case EventSource.Rewarded: return rewarded_ready;
            }
            // Any EventSource value outside the four cases gets a fresh empty dictionary, so
            // writes to it are discarded and GetSrcReady returns false.
            return new Dictionary<string, bool>();
        }

        [System.Serializable]
        public enum EventSource
        {
            Banner,
            Interstitial,
            Rewarded,
            Native,
        }
    }
}
