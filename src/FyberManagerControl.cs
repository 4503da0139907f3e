using SponsorPay;
using UnityEngine;

/// <summary>
/// The game's use of the Fyber (SponsorPay) SDK: interstitial ads between games and the state of
/// the video offers that the world map's video-gems icon waits for. The SDK starts when the
/// manager is first used, for the player's id, with the app id and security token from the
/// game's config INI (TempleData.configINI, which also gives the Facebook id).
/// </summary>
public class FyberManagerControl : MonoBehaviour
{
    const string ConfigSection = "Fyber";

    private static FyberManagerControl _instance;

    public static FyberManagerControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SingletonParent.Instance.CreateSingleton(typeof(FyberManagerControl)) as FyberManagerControl;
            }
            return _instance;
        }
    }

    /// <summary>
    /// The SDK; the game screen listens to its interstitial events.
    /// </summary>
    public SponsorPayPlugin sponsorPayPlugin;

    /// <summary>
    /// True once the SDK answered that video offers are available.
    /// </summary>
    public bool mbeOffersStatus = false;

    void Awake()
    {
        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
        sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnBrandEngageResponseReceived;
        sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnBrandEngageErrorReceived;

        INIData ini = TempleData.Instance.configINI;
        string appId = ini == null ? string.Empty : ini.GetStringByKey("AppID", ConfigSection);
        string securityToken = ini == null ? string.Empty : ini.GetStringByKey("SecurityToken", ConfigSection);
        sponsorPayPlugin.Start(appId, UUID.getUUID(), securityToken);
        sponsorPayPlugin.RequestBrandEngageOffers(null, false);
    }

    void OnDestroy()
    {
        sponsorPayPlugin.OnBrandEngageRequestResponseReceived -= OnBrandEngageResponseReceived;
        sponsorPayPlugin.OnBrandEngageRequestErrorReceived -= OnBrandEngageErrorReceived;
    }

    void OnBrandEngageResponseReceived(bool offersAvailable)
    {
        mbeOffersStatus = offersAvailable;
    }

    void OnBrandEngageErrorReceived(string message)
    {
        mbeOffersStatus = false;
        Debug.LogWarning("Fyber video offers request failed: " + message);
    }

    /// <summary>
    /// Asks for an interstitial ad; the answer comes through sponsorPayPlugin's interstitial events.
    /// </summary>
    public void requestInterstitialAds()
    {
        sponsorPayPlugin.RequestInterstitialAds();
    }

    public void showInterstitialAd()
    {
        sponsorPayPlugin.ShowInterstitialAd();
    }
}
