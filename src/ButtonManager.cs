/*
 * Handles the UI buttons. Advancing saves Level plus one and reloads the active scene, and
 * restarting resets the score first. The remaining buttons pass straight to the ad, purchase and
 * leaderboard singletons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonManager : MonoBehaviour
{
    public void NextLevel()
    {
        PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void Reload()
    {
        ScoreManager._ScoreInstance.Score = 0;

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

        // These calls act on the current GameManager, because LoadScene finishes the scene switch
        // later and not within this call.
        GameManager.instance.ReloadButtonShowAds();
        GameManager.instance.RateGame();
    }
    public void ReloadWithNoAds()
    {
        ScoreManager._ScoreInstance.Score = 0;

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void Revive()
    {
        RewardedAdsManager.instance.showRewardedVideoAd(calledForStrings.oneMorechance.ToString());
    }
    public void removeAds()
    {
        AdRemover.instance.removeAds();
    }
    public void restorePurchases()
    {
        AdRemover.instance.RestorePurchases();
    }
    public void showLeaderboard()
    {
        LeaderboardManager.instance.showLeaderboard();
    }

}
