/*
 * Keeps one rewarded-ad object across scene loads and shows a rewarded video through Unity Ads.
 * The reason string is carried into the result callback, where a finished ad whose reason is
 * calledForStrings.oneMorechance's name revives through GameManager.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public enum calledForStrings { oneMorechance }

public class RewardedAdsManager : MonoBehaviour
{
    public static RewardedAdsManager instance;

    public string rewardedPlacementId = "rewardedVideo";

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

    public void showRewardedVideoAd(string calledFor)
    {
        var options = new ShowOptions { resultCallback = result => HandleShowResult(result, calledFor) };
        Advertisement.Show(rewardedPlacementId, options);
    }

    /// <summary>
    /// Only an ad watched to the end grants the reward that calledFor names.
    /// </summary>
    void HandleShowResult(ShowResult result, string calledFor)
    {
        if (result != ShowResult.Finished)
        {
            Debug.Log("REWARDED AD " + result + ", NO REWARD");
            return;
        }
        // Compares with the enum's name, so callers pass
        // calledForStrings.oneMorechance.ToString(); any other string earns nothing.
        if (calledFor == calledForStrings.oneMorechance.ToString())
        {
            GameManager.instance.Revive();
        }
    }
}
