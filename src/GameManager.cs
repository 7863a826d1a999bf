using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public GameObject BallBreaking;
    public GameObject ScorePart;
    public GameObject ComboPart;

    public GameObject LevelCompleteAnimation;

    private GameObject PlayerBall;

    public Text currentLevel;
    public Text nextLevel;
    public Text scoreTxt;
    public Text compPercent;
    public Text highScoreTxt;

    [HideInInspector]
    public float noOfPlat;
    [HideInInspector]
    public float desPlat;

    public Text[] bgColorTxt;
    public Image[] bgColorImg;
    public Slider progressSlider;

    public Transform NoOfBalls;

    [HideInInspector]
    public int NosOfBall;
    [HideInInspector]
    public int CurOfBall;


    public GameObject MainMenu;
    public GameObject LevComp;
    public GameObject GamOver;
    public GameObject ReviveBTN;
    public GameObject InGame;
    public GameObject CommitGameOverUI;

    public Color[] InnerPlatformColor;
    public Color[] OuterPlatformColor;
    public Color[] MidPoleColor;
    public Color[] BGColor;

    [HideInInspector]
    public Color InCol, OutCol;

    private GameObject[] InnerPlatform;
    private GameObject[] OuterPlatform;
    private GameObject MidPole;


    public bool isReviveUsed = false;
    /// <summary>
    /// A duplicate destroys itself but still runs the rest of Awake.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        BallSet();
        highScoreTxt.text = "HIGH SCORE : " + PlayerPrefs.GetInt("HighScore").ToString();
        progressSlider.value = 0;
        PlayerBall = GameObject.FindGameObjectWithTag("Player");
        currentLevel.text = PlayerPrefs.GetInt("Level").ToString();
        nextLevel.text = (PlayerPrefs.GetInt("Level") + 1).ToString();

        // These hold only objects tagged when the scene loads; pieces retagged later by
        // ClickColCheck stay in OuterPlatform.
        InnerPlatform = GameObject.FindGameObjectsWithTag("PlatformIn");
        OuterPlatform = GameObject.FindGameObjectsWithTag("PlatformOut");
        ColorSet();
    }
    void Start()
    {
        isReviveUsed = false;
        PlayerBall = GameObject.FindGameObjectWithTag("Player");
        // noOfPlat must be set before Start runs, or the slider's maximum is wrong.
        progressSlider.maxValue = noOfPlat;
        ScoreSet();
        FB.LogAppEvent("Games Started", null, null);
    }
    void Update()
    {
        // In the editor only, Space deletes all saved progress and A completes the level at once.
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Space))
        {
            PlayerPrefs.DeleteAll();
            print("DELETE PLAYERPREFS");
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            LevelComplete();
            print("LEVEL COMPLETED");
        }
#endif
        // Eases the slider 5% of the way toward desPlat each frame.
        progressSlider.value = Mathf.Lerp(progressSlider.value, desPlat, 0.05f);
    }
    public void ScoreSet()
    {
        scoreTxt.text = ScoreManager._ScoreInstance.Score.ToString();
    }
    public void GameOver()
    {
        InGame.SetActive(false);
        highScoreTxt.text = "HIGH SCORE : " + PlayerPrefs.GetInt("HighScore").ToString();

        LeaderboardManager.reportScore(PlayerPrefs.GetInt("HighScore"), LeaderboardManager.staticLeaderboardIdForScore);
        LeaderboardManager.reportScore(PlayerPrefs.GetInt("Level"), LeaderboardManager.staticLeaderboardIdForLevels);
        PlayerBall.SetActive(false);
        Instantiate(BallBreaking, new Vector3(0f, -5.4f, -1.7f), Quaternion.identity);
        GamOver.SetActive(true);

        // E.g. 6 of 20 rings broken shows "30 % Complete"; if noOfPlat is 0 the division is not
        // finite.
        compPercent.text = Mathf.FloorToInt((desPlat / noOfPlat) * 100).ToString() + " % Complete";
        // The game-over look takes the background colour; Revive puts back white and font size 90.
        progressSlider.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Camera.main.backgroundColor;
        progressSlider.transform.GetChild(0).GetChild(1).GetComponent<Image>().color = Camera.main.backgroundColor;
        progressSlider.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = new Color(Camera.main.backgroundColor.r, Camera.main.backgroundColor.g, Camera.main.backgroundColor.b, 0.8f);
        scoreTxt.color = Camera.main.backgroundColor;
        scoreTxt.fontSize = 170;
    }
    public void RateGame()
    {
        int levelNO = PlayerPrefs.GetInt("Level");
        // The rating prompt only starts from level 5, and never once a revive is used.
        if (!isReviveUsed && levelNO > 4)
        {
            Debug.Log("RATE NOW");
            RateUsManager.instance.CheckIfPromptRateDialogue();
        }
        else
            Debug.Log("RATE NOT REACHED");
    }

    public void ShowAds()
    {
        int levelNO = PlayerPrefs.GetInt("Level");
        // Levels 4 and 5 get no interstitial so the rating prompt isn't crowded; nor is one shown
        // after a revive.
        if (!isReviveUsed && levelNO != 4 && levelNO != 5)
        {
            Debug.Log("ADS ARE SHOWING LEVEL IS NOT 5");
            TimedAdsManager.instance.WaitForInterstitial();
        }
        else
            Debug.Log("ADS NOT SHOWING, REVIVE IS USED OR LEVEL NUMBER IS 4 OR 5");

    }

    public void ReloadButtonShowAds()
    {
        int levelNO = PlayerPrefs.GetInt("Level");
        if (!isReviveUsed && levelNO != 4 && levelNO != 5)
        {
            Debug.Log("ADS ARE SHOWING LEVEL IS NOT 5");
            TimedAdsManager.instance.ShowInterstitial();
        }
        else
            Debug.Log("ADS NOT SHOWING, REVIVE IS USED OR LEVEL NUMBER IS 4 OR 5");
    }

    public void CommitGameOver()
    {
        CommitGameOverUI.SetActive(true);
        InGame.SetActive(false);

        RateGame();
        ShowAds();

        highScoreTxt.text = "HIGH SCORE : " + PlayerPrefs.GetInt("HighScore").ToString();

        LeaderboardManager.reportScore(PlayerPrefs.GetInt("HighScore"), LeaderboardManager.staticLeaderboardIdForScore);
        LeaderboardManager.reportScore(PlayerPrefs.GetInt("Level"), LeaderboardManager.staticLeaderboardIdForLevels);
    }
    public void LevelComplete()
    {
        Instantiate(LevelCompleteAnimation, Vector3.zero, Quaternion.identity);
        ShowAds();
        InGame.SetActive(false);

        // The high score is saved only on level completion.
        if (PlayerPrefs.GetInt("HighScore") < ScoreManager._ScoreInstance.Score)
        {
            PlayerPrefs.SetInt("HighScore", ScoreManager._ScoreInstance.Score);
        }
        NoOfBalls.gameObject.SetActive(false);
        LevComp.SetActive(true);
        FB.LogAppEvent("Levels Completed", null, null);
    }
    public void Revive()
    {
        isReviveUsed = true;
        InGame.SetActive(true);
        PlayerBall.SetActive(true);
        PlayerBall.GetComponent<BallScript>().BallJumping();
        FindObjectOfType<PlatformContainer>().RotOn();
        GamOver.SetActive(false);
        progressSlider.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
        progressSlider.transform.GetChild(0).GetChild(1).GetComponent<Image>().color = Color.white;
        progressSlider.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.8f);
        scoreTxt.color = Color.white;
        scoreTxt.fontSize = 90;
        if (GameObject.FindGameObjectWithTag("Respawn"))
        {
            Destroy(GameObject.FindGameObjectWithTag("Respawn"));
        }
    }

    public void BallLess()
    {
        // Hides the icon at the new count, so icons go from the last one down; NosOfBall must be
        // above 0 first.
        NosOfBall--;
        NoOfBalls.GetChild(NosOfBall).gameObject.SetActive(false);
    }
    /// <summary>
    /// Balls per level: 3 up to level 5, then one more every five levels, up to 7 from level 21.
    /// NoOfBalls needs at least that many children. Icons hidden earlier are shown again, but with
    /// a smaller count any extra ones stay hidden.
    /// </summary>
    public void BallSet()
    {
        int leNo = PlayerPrefs.GetInt("Level");
        if (leNo < 6)
        {
            NosOfBall = 3;
            for (int i = 0; i < NosOfBall; i++)
            {
                NoOfBalls.GetChild(i).gameObject.SetActive(true);
            }
        }
        if (leNo > 5 && leNo < 11)
        {
            NosOfBall = 4;
            for (int i = 0; i < NosOfBall; i++)
            {
                NoOfBalls.GetChild(i).gameObject.SetActive(true);
            }
        }
        if (leNo > 10 && leNo < 16)
        {
            NosOfBall = 5;
            for (int i = 0; i < NosOfBall; i++)
            {
                NoOfBalls.GetChild(i).gameObject.SetActive(true);
            }
        }
        if (leNo > 15 && leNo < 21)
        {
            NosOfBall = 6;
            for (int i = 0; i < NosOfBall; i++)
            {
                NoOfBalls.GetChild(i).gameObject.SetActive(true);
            }
        }
        if (leNo > 20)
        {
            NosOfBall = 7;
            for (int i = 0; i < NosOfBall; i++)
            {
                NoOfBalls.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    void ColorSet()
    {
        // Levels repeat a 20-colour cycle: level 23 matches co 3, so index 2 is used. Each array
        // needs 20 entries; levels 0 or below, and 50000 and up, get no colours.
        for (int co = 1; co < 21; co++)
        {
            for (int le = co; le < 50000; le += 20)
            {
                if (PlayerPrefs.GetInt("Level") == le)
                {
                    #region ColorSet
                    // The inner and outer colours are swapped on purpose, so the pieces painted
                    // below match InCol and OutCol.
                    OutCol = InnerPlatformColor[co - 1];
                    InCol = OuterPlatformColor[co - 1];

                    GameObject.FindGameObjectWithTag("FirstPlatform").GetComponent<MeshRenderer>().material.color = OuterPlatformColor[co - 1];

                    for (int i = 0; i < InnerPlatform.Length; i++)
                    {
                        InnerPlatform[i].GetComponent<MeshRenderer>().material.color = OuterPlatformColor[co - 1];
                    }
                    for (int i = 0; i < OuterPlatform.Length; i++)
                    {
                        OuterPlatform[i].GetComponent<MeshRenderer>().material.color = InnerPlatformColor[co - 1];
                    }

                    GameObject.FindGameObjectWithTag("LastPlatform").GetComponent<MeshRenderer>().material.color = InnerPlatformColor[co - 1];

                    GameObject.FindGameObjectWithTag("Player").GetComponent<MeshRenderer>().material.color = InnerPlatformColor[co - 1];

                    BallBreaking.GetComponent<ParticleSystem>().startColor = InnerPlatformColor[co - 1];

                    Camera.main.backgroundColor = BGColor[co - 1];
                    currentLevel.color = BGColor[co - 1];
                    currentLevel.transform.parent.GetComponent<Shadow>().effectColor = BGColor[co - 1];
                    nextLevel.transform.parent.parent.GetComponent<Shadow>().effectColor = BGColor[co - 1];
                    nextLevel.transform.parent.GetComponent<Image>().color = BGColor[co - 1];

                    for (int i = 0; i < bgColorTxt.Length; i++)
                    {
                        bgColorTxt[i].color = BGColor[co - 1];
                    }
                    for (int i = 0; i < bgColorImg.Length; i++)
                    {
                        bgColorImg[i].color = MidPoleColor[co - 1];
                    }
                    #endregion
                }
            }
        }

    }

}
