/*
 * Keeps one ads object across scene loads, initialises Unity Ads with gameId on start and shows a
 * banner unless the ADSREMOVED pref is 1. WaitForInterstitial shows an interstitial only once
 * secondsBetweenInterstitials have passed since Start or since the last one shown.
 * ShowInterstitial skips that gate and does nothing once ads are removed.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class TimedAdsManager : MonoBehaviour
{
    public static TimedAdsManager instance;

    public string gameId = "";
    public string bannerPlacementId = "banner";
    public string interstitialPlacementId = "video";
    public int secondsBetweenInterstitials = 60;

    private int lastInterstitialTime;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        // The time gate counts from start as well as from the last interstitial.
        lastInterstitialTime = Epoch.Current();
        Advertisement.Initialize(gameId);
        if (!areAdsRemoved())
            Advertisement.Banner.Show(bannerPlacementId);
    }

    public void ShowInterstitial()
    {
        if (areAdsRemoved())
        {
            Debug.Log("ADS REMOVED, NO INTERSTITIAL");
            return;
        }
        Advertisement.Show(interstitialPlacementId);
        // Reset only after an ad is requested, so a call skipped for removed ads leaves the gate
        // where it was.
        lastInterstitialTime = Epoch.Current();
    }

    public void WaitForInterstitial()
    {
        if (Epoch.SecondsElapsed(lastInterstitialTime) >= secondsBetweenInterstitials)
            ShowInterstitial();
        else
            Debug.Log("INTERSTITIAL NOT YET, WAITING " + secondsBetweenInterstitials + " SECONDS");
    }

    public void DestroyBanner()
    {
        Advertisement.Banner.Hide(true);
    }

    private bool areAdsRemoved()
    {
        // The key that AdRemover saves once the remove-ads purchase is processed.
        return PlayerPrefs.GetInt("ADSREMOVED", 0) == 1;
    }
}
