using SponsorPay;
using UnityEngine;

/// <summary>
/// The game's use of the Fyber (SponsorPay) SDK: interstitial ads between games and the state of
/// the video offers that the world map's video-gems icon waits for.
/// </summary>
public class FyberManagerControl : MonoBehaviour
{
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
        sponsorPayPlugin = new SponsorPayPlugin();
        sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnBrandEngageResponseReceived;
        sponsorPayPlugin.RequestBrandEngageOffers();
    }

    void OnDestroy()
    {
        sponsorPayPlugin.OnBrandEngageRequestResponseReceived -= OnBrandEngageResponseReceived;
    }

    void OnBrandEngageResponseReceived(bool offersAvailable)
    {
        mbeOffersStatus = offersAvailable;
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
