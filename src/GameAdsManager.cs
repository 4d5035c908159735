using System.Collections.Generic;
using UnityEngine;

using Prototype.ADS;

/// <summary>
/// Starts the ad providers whose unit ids are all set in the ads settings file and shows an
/// interstitial when enough games and time have passed since the last one.
/// </summary>
public class GameAdsManager : MonoBehaviour {

    // Resources/AdsSettings.txt: KEY=VALUE lines, a provider's param name and its ad unit id.
    private const string SettingsPath = "AdsSettings";

    [SerializeField]
    private int _minGameCount = 3;
    [SerializeField]
    private float _minInterstitialInterval = 60f;

    private List<GoogleAdsProvider> _providers = new List<GoogleAdsProvider>();

    private float _timeSinceInterstitial;

    void Start() {
        Dictionary<string, string> settings = ReadSettings();
        GoogleAdsProvider[] providers = { new HighGoogleAdsProvider(), new MidGoogleAdsProvider(), new HomeAdsProvider() };
        foreach (GoogleAdsProvider provider in providers) {
            string missing = GetMissingParam(provider, settings);
            if (missing != null) {
                print("Ads: " + provider.GetNetworkType() + " skipped, " + missing + " is not set");
                continue;
            }
            print("Ads: " + provider.GetNetworkType() + " started");
            _providers.Add(provider);
            provider.Init(settings);
        }
    }

    /// <summary>
    /// Runs every frame, in the menu too; counts in unscaled time, so a pause does not stop it.
    /// </summary>
    public void Process() {
        _timeSinceInterstitial += Time.unscaledDeltaTime;
    }

    public void ShowInterstitional(ref int gameCount) {
        if (gameCount < _minGameCount || _timeSinceInterstitial < _minInterstitialInterval) {
            return;
        }
        foreach (GoogleAdsProvider provider in _providers) {
            if (provider.IsInterstitialReady()) {
                provider.ShowInterstitial();
                gameCount = 0;
                _timeSinceInterstitial = 0;
                return;
            }
        }
    }

    private static Dictionary<string, string> ReadSettings() {
        Dictionary<string, string> settings = new Dictionary<string, string>();
        string text = Resources.Load<TextAsset>(SettingsPath).text;
        foreach (string line in text.Split('\n')) {
            int separator = line.IndexOf('=');
            if (separator > 0) {
                settings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
        return settings;
    }

    private static string GetMissingParam(GoogleAdsProvider provider, Dictionary<string, string> settings) {
        foreach (string param in provider.GetNecessaryParams()) {
            string value;
            if (!settings.TryGetValue(param, out value) || value == "") {
                return param;
            }
        }
        return null;
    }
}
