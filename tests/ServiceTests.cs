/*
 * Drives the game's ad, purchase, rating, leaderboard and analytics services through the GameTest
 * harness and checks the shared text log and scene state. Play is simulated with StartGame, taps
 * and button clicks. Delays are stepped with Engine.Run and Engine.Frame. Engine.Reset starts a
 * second session inside one test, and PlayerPrefs keep their values across it. Many checks match
 * exact log text, so rewording a logged message breaks them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ServiceTests : GameTest
{
    /// <summary>
    /// Counts matching lines rather than occurrences. "AD video" matches "AD video: Finished" but
    /// not "AD rewardedVideo", so interstitials and rewarded ads are counted apart.
    /// </summary>
    int Count(string line) => log.ToString().Split('\n').Count(l => l.Contains(line));
    /// <summary>
    /// Returns the first game object whose name matches exactly, or null when none matches.
    /// </summary>
    static GameObject Panel(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    /// <summary>
    /// Ends a run at the given level: two rings are broken and the tap on PlatformIn then brings on
    /// the game over.
    /// </summary>
    void GameOverAt(int level)
    {
        StartGame(level);
        BreakRings(2);
        TapOn("PlatformIn");
    }

    [Fact]
    public void ReviveThroughARewardedAdThenASecondGameOverIsFinal()
    {
        GameOverAt(1);
        // The revive must resume play with the player back, no respawn object and the score text
        // reset to white.
        Click("ReviveBTN");
        Assert.Contains("AD rewardedVideo: Finished", log.ToString());
        Assert.True(gm.isReviveUsed);
        Assert.False(gm.GamOver.activeSelf);
        Assert.True(gm.InGame.activeSelf);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
        Assert.Null(GameObject.FindGameObjectWithTag("Respawn"));
        Assert.Equal(Color.white, gm.scoreTxt.color);

        // With the revive spent, the next death is final. The splash comes first, and the commit
        // panel appears only after one simulated second.
        TapOn("PlatformIn");
        Assert.True(Panel("GameOverSplash") != null);
        Assert.False(gm.CommitGameOverUI.activeSelf);
        Engine.Run(1);
        Assert.True(gm.CommitGameOverUI.activeSelf);
        Assert.False(gm.GamOver.activeSelf);
    }

    [Fact]
    public void AtLevelFiveOnlyAUserWhoRatedGetsTheReviveScreen()
    {
        // At level five an unrated user skips the revive screen and goes straight to the delayed
        // commit panel.
        GameOverAt(5);
        Assert.False(gm.GamOver.activeSelf);
        Engine.Run(1);
        Assert.True(gm.CommitGameOverUI.activeSelf);

        Engine.Reset();
        // The flag is set after the reset, so only the second session sees it and shows the revive
        // screen.
        PlayerPrefs.SetInt("userAlreadyRated", 1);
        GameOverAt(5);
        Assert.True(gm.GamOver.activeSelf);
    }

    [Fact]
    public void BannerAtStartAndInterstitialsBehindTheirGates()
    {
        StartGame(3);
        Assert.Contains("BANNER SHOWN", log.ToString());
        // With an hour between interstitials ShowAds declines. With zero it plays exactly one.
        TimedAdsManager.instance.secondsBetweenInterstitials = 3600;
        gm.ShowAds();
        Assert.Contains("INTERSTITIAL NOT YET", log.ToString());
        TimedAdsManager.instance.secondsBetweenInterstitials = 0;
        gm.ShowAds();
        Assert.Equal(1, Count("AD video: Finished"));

        TimedAdsManager.instance.secondsBetweenInterstitials = 3600;
        // The reload path plays an interstitial even under the hour-long gap, so it ignores the
        // timer. Once a revive has been used, neither path plays an ad and the count stays at 2.
        gm.ReloadButtonShowAds();
        Assert.Equal(2, Count("AD video: Finished"));
        gm.isReviveUsed = true;
        gm.ShowAds();
        gm.ReloadButtonShowAds();
        Assert.Equal(2, Count("AD video: Finished"));
    }

    [Theory]
    [InlineData(4)]
    [InlineData(5)]
    public void NoInterstitialAtLevelsFourAndFive(int level)
    {
        StartGame(level);
        // The timer is opened fully, so only the level rule can hold the ad back.
        TimedAdsManager.instance.secondsBetweenInterstitials = 0;
        CompleteLevel();
        gm.ReloadButtonShowAds();
        Assert.Equal(0, Count("AD video"));
    }

    [Fact]
    public void RestartShowsAnInterstitialAtOnce()
    {
        GameOverAt(2);
        // Restart plays an interstitial straight away, with no timer changed.
        Click("Restart");
        Assert.Equal(1, Count("AD video: Finished"));
    }

    [Fact]
    public void TheStoreAnswersUnpaidAndAPaidPurchaseRemovesTheAds()
    {
        StartGame(play: false);
        // The store declines by default. Setting StorePays makes the next purchase go through.
        Click("RemoveAds");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'remove_ads'", log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("ADSREMOVED"));

        UnityPurchasing.StorePays = true;
        Click("RemoveAds");
        Assert.Contains("ProcessPurchase: PASS. Product: 'remove_ads'", log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("ADSREMOVED"));
        Assert.Contains("BANNER HIDDEN", log.ToString());
        TimedAdsManager.instance.secondsBetweenInterstitials = 0;
        // After the purchase ShowAds stays silent even with a zero interval.
        gm.ShowAds();
        Assert.Equal(0, Count("AD video"));

        Engine.Reset();
        // The log is cleared so the second session's checks see only its own startup lines.
        log.GetStringBuilder().Clear();
        StartGame(play: false);
        Assert.Contains("ADS ALREADY REMOVED", log.ToString());
        Assert.DoesNotContain("BANNER SHOWN", log.ToString());
    }

    [Fact]
    public void AnUnknownProductIsNotTakenForTheRemoveAdsOne()
    {
        StartGame(play: false);
        // A product whose id differs from remove_ads is refused, and the saved flag stays at 0.
        var product = new Product { definition = new ProductDefinition { id = "coins" } };
        AdRemover.instance.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        Assert.Contains("ProcessPurchase: FAIL. Unrecognized product: 'coins'", log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("ADSREMOVED"));
    }

    [Fact]
    public void RestoreWorksOnlyOnApplesPlatforms()
    {
        StartGame(play: false);
        Click("Restore");
        // The harness reports LinuxPlayer by default, so restoring is refused.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", log.ToString());

        UnityPurchasing.StorePays = true;
        Click("RemoveAds");
        // The bought flag is wiped before switching to iPhone, so a 1 afterwards can only come
        // from the restore.
        PlayerPrefs.DeleteAll();
        Application.platform = RuntimePlatform.IPhonePlayer;
        Click("Restore");
        Assert.Contains("RestorePurchases continuing: True", log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("ADSREMOVED"));
    }

    [Fact]
    public void RateGamePromptsFromLevelFiveOnceEnoughLevelsWerePlayed()
    {
        // Level four is below the threshold. At level five a used revive also blocks the prompt,
        // and the second refusal is logged.
        StartGame(4);
        gm.RateGame();
        Assert.Contains("RATE NOT REACHED", log.ToString());
        Engine.Reset();
        StartGame(5);
        gm.isReviveUsed = true;
        gm.RateGame();
        Assert.Equal(2, Count("RATE NOT REACHED"));
        gm.isReviveUsed = false;
        // Each call raises the saved counter by one without opening the dialog (1, then 2). The
        // third call shows the rating panel.
        for (int played = 1; played <= 2; played++)
        {
            gm.RateGame();
            Assert.Equal(played, PlayerPrefs.GetInt("NumberOfLevelPlayedToShowRateUs"));
            Assert.False(RateUsManager.instance.mainPanel.activeSelf);
        }
        gm.RateGame();
        Assert.True(RateUsManager.instance.ratePanel.activeInHierarchy);
    }

    void Prompt()
    {
        StartGame(5);
        // A zeroed counter lets a single RateGame call open the dialog.
        RateUsManager.instance.NumberOfLevelPlayedToShowRateUs = 0;
        gm.RateGame();
    }

    [Fact]
    public void FewStarsLeadToTheReviewAndNoPromptOnceRated()
    {
        Prompt();
        // Pressing OK before any star is picked only shows the hint text.
        Click("OK");
        Assert.Equal("Please select number of stars", RateUsManager.instance.pleaseRateText.text);
        Click("3");
        var stars = RateUsManager.instance.buttonsOutletList.Select(b => b.GetComponent<Image>().sprite).ToList();
        Assert.Equal(3, stars.Count(s => s == RateUsManager.instance.goldStar));
        Assert.Equal(2, stars.Count(s => s == RateUsManager.instance.grayStar));
        Click("OK");
        Assert.True(RateUsManager.instance.reviewPanel.activeInHierarchy);
        Assert.Equal("OK", RateUsManager.instance.SendButton.text);
        RateUsManager.instance.ReviewTextButton.text = "More levels";
        // The send button's label follows the review text on the next frame.
        Engine.Frame();
        Assert.Equal("Send", RateUsManager.instance.SendButton.text);
        Click("Send");
        Assert.True(RateUsManager.instance.under3ThanksPanel.activeInHierarchy);

        Click("close");
        // Once the user has rated, RateGame no longer opens the dialog.
        gm.RateGame();
        Assert.False(RateUsManager.instance.mainPanel.activeSelf);
    }

    [Fact]
    public void ManyStarsOpenTheStoreAndThankASecondLater()
    {
        Prompt();
        // Five stars open the store page. The thanks panel waits one simulated second. Rating also
        // saves 30 under Revive and marks the user as rated.
        Click("5");
        Click("OK");
        Assert.Contains("OpenURL market://details?id=com.example.game", log.ToString());
        Assert.False(RateUsManager.instance.thanksPanel.activeSelf);
        Engine.Run(1);
        Assert.True(RateUsManager.instance.thanksPanel.activeInHierarchy);
        Assert.Equal(30, PlayerPrefs.GetInt("Revive"));
        Assert.Equal(1, PlayerPrefs.GetInt("userAlreadyRated"));
    }

    [Fact]
    public void TheDialogsLinksOpenTheirAddresses()
    {
        Prompt();
        // Each of the five links opens one address, and the dialog is closed afterwards.
        foreach (var link in new[] { "RateAppInStore", "MoreGamesUrl", "instagramUrl", "facebookUrl", "ContactUs" }) Click(link);
        Assert.Equal(5, Count("OpenURL"));
        Assert.Contains("Check out Facebook", log.ToString());
        Assert.Contains("OpenURL mailto:support@studio.example?subject=YOUR_APP_NAME%20-%20Android%20Support%201.0&body=", log.ToString());
        Assert.False(RateUsManager.instance.mainPanel.activeSelf);
    }

    [Fact]
    public void GameOversReportToTheLeaderboardThatShowsTheBest()
    {
        // The stored best of 77 is reported to high_score, and the level number 6 to levels.
        PlayerPrefs.SetInt("HighScore", 77);
        GameOverAt(6);
        Assert.Contains("SIGNED IN", log.ToString());
        Assert.Contains("REPORTED 77 TO high_score: True", log.ToString());
        Assert.Contains("REPORTED 6 TO levels: True", log.ToString());
        Click("Restart");
        Click("Leaderboard");
        Assert.Contains("LEADERBOARD levels: ", log.ToString());
        Assert.Matches("LEADERBOARD high_score: [0-9]+", log.ToString());
    }

    [Fact]
    public void StartsAndLevelCompletesAreAppEvents()
    {
        // StartGame and Next each log a game start, giving 2, while CompleteLevel logs one level
        // completion.
        StartGame();
        CompleteLevel();
        Click("Next");
        Assert.Equal(2, Count("APP EVENT Games Started"));
        Assert.Equal(1, Count("APP EVENT Levels Completed"));
    }
}
