// The "Game" scene, built as the scripts' fields and lookups want it. Art is blank: placeholder colours, empty sprites.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Object names that Program.Show lists as panels when it finds them, so a panel renamed below
    /// must be renamed here too; the list holds GameManager's five panels, GameOverSplash and the
    /// five rate-us panels.
    /// </summary>
    public static readonly string[] Panels = { "MainMenu", "InGame", "LevComp", "GamOver", "CommitGameOverUI", "GameOverSplash",
        "mainPanel", "ratePanel", "reviewPanel", "thanksPanel", "under3ThanksPanel" };

    /// <summary>
    /// Parents with transform.parent, so a null parent leaves the object at the scene root; passing
    /// active false is how the panels and particle objects below start hidden.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent;
        g.SetActive(active);
        return g;
    }
    static Text Label(string name, Transform parent, string text = "") { var t = Make(name, parent).AddComponent<Text>(); t.text = text; return t; }
    /// <summary>
    /// Each button gets an Image on its object and one listener. Program.Active looks buttons up by
    /// object name, so the two named Restart, under GamOver and CommitGameOverUI, are told apart
    /// only by which one its search meets first.
    /// </summary>
    static Button Click(string name, Transform parent, UnityAction action)
    {
        var b = Make(name, parent).AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        b.onClick.AddListener(action);
        return b;
    }
    /// <summary>
    /// The size is local: Engine's trigger test and Physics.Raycast both take the box through the
    /// object's transform, so its scale and rotation apply.
    /// </summary>
    static Collider Box(GameObject g, Vector3 size) { var c = g.AddComponent<Collider>(); c.size = size; return c; }
    static GameObject Particle(Transform parent)
    {
        var p = Make("Particle", parent, active: false);
        p.AddComponent<ParticleSystem>();
        p.AddComponent<CFX_AutoDestructShuriken>();
        return p;
    }
    /// <summary>
    /// Twenty shades that keep r and g and ramp blue from 0 to b by i/19. Colours(1, 0.2f, 0.2f)
    /// gives (1, 0.2, 0) at index 0, about (1, 0.2, 0.105) at index 10 and (1, 0.2, 0.2) at index
    /// 19.
    /// </summary>
    static Color[] Colours(float r, float g, float b) => Enumerable.Range(0, 20).Select(i => new Color(r, g, b * i / 19f)).ToArray();

    public static void Build()
    {
        Make("Main Camera", tag: "MainCamera").AddComponent<Camera>();
        Make("EventSystem").AddComponent<EventSystem>();

        // The container comes first: its Awake builds the rings that GameManager's Awake colours.
        var container = Make("PlatformContainer").AddComponent<PlatformContainer>();
        var first = Make("FirstPlatform", container.transform, "FirstPlatform");
        first.transform.localPosition = new Vector3(0, -5.7f, 0);
        first.AddComponent<MeshRenderer>();
        // The 5 by 5 box covers the ball's spot 1.7 out from the pole, and its top is at -5.7 +
        // 0.15 = -5.55.
        Box(first, new Vector3(5, 0.3f, 5));
        first.AddComponent<RandomRotation>();
        Particle(first.transform);

        // A ring: 16 pieces around the pole, each under the ball in turn as the ring turns.
        var ring = Make("Platform");
        ring.AddComponent<MeshRenderer>();
        ring.AddComponent<RandomRotation>();
        Particle(ring.transform);
        for (int i = 0; i < 16; i++)
        {
            // All pieces start tagged PlatformOut, the tag Program.Show prints for the piece under
            // the ball.
            var piece = Make("Piece" + (i + 1), ring.transform, "PlatformOut");
            // Each piece turns a further 22.5 degrees, and 16 × 22.5 = 360 closes the circle.
            // Piece 1 sits at (0, 0, -1.7), under the ball; piece 5, turned 90 degrees, sits at
            // (-1.7, 0, 0).
            var turn = Quaternion.Euler(0, i * 22.5f, 0);
            piece.transform.localPosition = turn * new Vector3(0, 0, -1.7f);
            // The 0.8 wide box turns with its position, so its 1 deep side points out from the
            // pole. At radius 1.7, neighbouring centres are 2π × 1.7 / 16 ≈ 0.67 apart, under the
            // 0.8 width, so at the ball's radius the pieces leave no gap.
            piece.transform.localRotation = turn;
            // Only the renderer is off; the box stays enabled, so the piece still blocks rays and
            // meets the ball's trigger.
            piece.AddComponent<MeshRenderer>().enabled = false;
            Box(piece, new Vector3(0.8f, 0.3f, 1));
            Particle(piece.transform);
        }
        // Marked only once the pieces exist: Prefab flags the children present at that moment, so
        // a child added afterwards would stay in play.
        container.Platform = Engine.Prefab(ring);
        var last = Make("LastPlatform", tag: "LastPlatform");
        last.AddComponent<MeshRenderer>();
        Box(last, new Vector3(5, 0.3f, 5));
        last.AddComponent<RandomRotation>();
        container.LastPlatform = Engine.Prefab(last);

        var canvas = Make("Canvas").transform;
        var ball = Make("Ball", tag: "Player");
        ball.transform.position = new Vector3(0, -5.2f, -1.7f);
        ball.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
        ball.AddComponent<MeshRenderer>();
        // The box scales with the ball to 0.5 × 0.65 = 0.325 in the world. Its bottom, at about
        // -5.36, clears FirstPlatform's top at -5.55, so nothing overlaps at load. Being the
        // trigger, the ball's own scripts get the OnTriggerEnter calls.
        Box(ball, new Vector3(0.5f, 0.5f, 0.5f)).isTrigger = true;
        var script = ball.AddComponent<BallScript>();
        script.PlatContainer = container.gameObject;
        var splash = Make("Splash");
        splash.AddComponent<SpriteRenderer>();
        splash.AddComponent<SplashDestroy>();
        script.Splash = Engine.Prefab(splash);
        var bubbles = Make("SplashBubbles");
        bubbles.AddComponent<ParticleSystem>();
        bubbles.AddComponent<CFX_AutoDestructShuriken>();
        script.SplashBubbles = Engine.Prefab(bubbles);
        script.GameOverSplash = Make("GameOverSplash", canvas, active: false);
        script.GameOverSplash.AddComponent<Image>();

        // ButtonManager shares GameManager's object; the handlers wired below are its methods,
        // taken as UnityAction, so each one takes no arguments.
        var gm = Make("GameManager").AddComponent<GameManager>();
        var buttons = gm.gameObject.AddComponent<ButtonManager>();
        // Marked as a prefab before its ParticleSystem is added; the flag is on the object, so the
        // component added afterwards is out of play too.
        gm.BallBreaking = Engine.Prefab(Make("BallBreaking", tag: "Respawn"));
        gm.BallBreaking.AddComponent<ParticleSystem>();
        var scorePart = Make("ScorePart");
        Label("ScorePoints", scorePart.transform);
        scorePart.AddComponent<SplashDestroy>();
        gm.ScorePart = Engine.Prefab(scorePart);
        gm.LevelCompleteAnimation = Engine.Prefab(Make("LevelCompleteAnimation"));

        // MainMenu is the only one of GameManager's panels made active here; InGame, LevComp,
        // GamOver and CommitGameOverUI start hidden.
        gm.MainMenu = Make("MainMenu", canvas);
        gm.MainMenu.AddComponent<Image>();
        gm.highScoreTxt = Label("HighScore", gm.MainMenu.transform);
        Click("RemoveAds", gm.MainMenu.transform, buttons.removeAds);
        Click("Restore", gm.MainMenu.transform, buttons.restorePurchases);
        Click("Leaderboard", gm.MainMenu.transform, buttons.showLeaderboard);
        gm.InGame = Make("InGame", canvas, active: false);
        var levelBar = Make("CurrentLevelBar", gm.InGame.transform);
        levelBar.AddComponent<Shadow>();
        gm.currentLevel = Label("CurrentLevel", levelBar.transform);
        var nextBar = Make("NextLevelBar", gm.InGame.transform);
        nextBar.AddComponent<Shadow>();
        var nextCircle = Make("NextLevelCircle", nextBar.transform);
        nextCircle.AddComponent<Image>();
        gm.nextLevel = Label("NextLevel", nextCircle.transform);
        gm.progressSlider = Make("Progress", gm.InGame.transform).AddComponent<Slider>();
        var background = Make("Background", gm.progressSlider.transform);
        Make("Back", background.transform).AddComponent<Image>();
        Make("Outline", background.transform).AddComponent<Image>();
        Make("Fill", Make("FillArea", gm.progressSlider.transform).transform).AddComponent<Image>();
        gm.scoreTxt = Label("Score", canvas);
        gm.NoOfBalls = Make("NoOfBalls", canvas).transform;
        for (int i = 0; i < 7; i++) Make("BallIcon", gm.NoOfBalls, active: false).AddComponent<Image>();
        gm.LevComp = Make("LevComp", canvas, active: false);
        Click("Next", gm.LevComp.transform, buttons.NextLevel);
        gm.GamOver = Make("GamOver", canvas, active: false);
        gm.compPercent = Label("CompletePercent", gm.GamOver.transform);
        gm.ReviveBTN = Click("ReviveBTN", gm.GamOver.transform, buttons.Revive).gameObject;
        Click("Restart", gm.GamOver.transform, buttons.Reload);
        gm.CommitGameOverUI = Make("CommitGameOverUI", canvas, active: false);
        Click("Restart", gm.CommitGameOverUI.transform, buttons.ReloadWithNoAds);
        gm.bgColorTxt = new[] { gm.highScoreTxt };
        gm.bgColorImg = new[] { gm.MainMenu.GetComponent<Image>() };
        gm.InnerPlatformColor = Colours(1, 0.2f, 0.2f);
        gm.OuterPlatformColor = Colours(0.2f, 0.2f, 1);
        gm.MidPoleColor = Colours(0.5f, 0.5f, 0.5f);
        gm.BGColor = Colours(0.1f, 0.1f, 0.1f);

        var audio = Make("AudioManager").AddComponent<AudioManager>();
        audio.BG = audio.gameObject.AddComponent<AudioSource>();
        audio.PlatformIn = audio.gameObject.AddComponent<AudioSource>();
        audio.PlatformOut = audio.gameObject.AddComponent<AudioSource>();
        audio.LevComp = audio.gameObject.AddComponent<AudioSource>();
        audio.BalBounce = audio.gameObject.AddComponent<AudioSource>();
        audio.TapSound = audio.gameObject.AddComponent<AudioSource>();
        Make("ScoreManager").AddComponent<ScoreManager>();
        Make("AdRemover").AddComponent<AdRemover>().removeAdsId = "remove_ads";
        var timedAds = Make("TimedAdsManager").AddComponent<TimedAdsManager>();
        timedAds.gameId = "1234567";
        // 30 replaces the class's default of 60 seconds between interstitials.
        timedAds.secondsBetweenInterstitials = 30;
        Make("RewardedAdsManager").AddComponent<RewardedAdsManager>();
        var leaderboard = Make("LeaderboardManager").AddComponent<LeaderboardManager>();
        // Only LeaderboardManager's Awake reads these, copying them to static fields. Engine wakes
        // the scene's objects only after Build returns, so values set here are in place by then.
        leaderboard.leaderboardIdForScore = "high_score";
        leaderboard.leaderboardIdForLevels = "levels";
        BuildRateUs();
    }

    // The rate-us dialog lives under its manager, so it outlives reloads with it.
    static void BuildRateUs()
    {
        var rate = Make("RateUsManager").AddComponent<RateUsManager>();
        rate.NumberOfLevelPlayedToShowRateUs = 2;
        rate.AndroidGameLink = "market://details?id=com.example.game";
        rate.iOSGameLink = "itms-apps://apps.apple.com/app/id0000000000";
        rate.goldStar = new Sprite();
        rate.grayStar = new Sprite();
        // The four inner panels are children of mainPanel, so one shows only while both it and
        // mainPanel are active.
        rate.mainPanel = Make("mainPanel", rate.transform, active: false);
        var main = rate.mainPanel.transform;
        Click("close", main, rate.hidePanels);
        Click("ContactUs", main, rate.ContactUs);
        Click("RateAppInStore", main, rate.RateAppInStore);
        Click("MoreGamesUrl", main, rate.MoreGamesUrl);
        Click("instagramUrl", main, rate.instagramUrl);
        Click("facebookUrl", main, rate.facebookUrl);
        rate.ratePanel = Make("ratePanel", main, active: false);
        // Stars named 1 to 5, listed in that order, all call StarClicked with no argument.
        // Engine.Click selects the clicked button's object before invoking, so the selected
        // object's name is what tells the stars apart.
        rate.buttonsOutletList = Enumerable.Range(1, 5).Select(i => Click(i.ToString(), rate.ratePanel.transform, rate.StarClicked)).ToList();
        Click("OK", rate.ratePanel.transform, rate.OKRateNowButtonClicked);
        rate.pleaseRateText = Label("PleaseRate", rate.ratePanel.transform, "Rate us");
        rate.reviewPanel = Make("reviewPanel", main, active: false);
        rate.ReviewTextButton = Label("Review", rate.reviewPanel.transform);
        // SendButton holds the Text label inside the Send button, not the Button itself.
        rate.SendButton = Label("SendText", Click("Send", rate.reviewPanel.transform, rate.OkButtonOnReview).transform);
        rate.thanksPanel = Make("thanksPanel", main, active: false);
        rate.under3ThanksPanel = Make("under3ThanksPanel", main, active: false);
    }
}
