/*
 * Keeps one leaderboard object across scene loads and signs the local user in through Unity's
 * Social API on start. It copies the inspector IDs into static fields, so the static reportScore's
 * callers can name a board without the instance. Scores are reported only when already signed in;
 * showing the board signs in first when needed and opens it only if sign-in succeeds.
 */
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager instance;

    public string leaderboardIdForScore;
    public string leaderboardIdForLevels;

    public static string staticLeaderboardIdForScore;
    public static string staticLeaderboardIdForLevels;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            staticLeaderboardIdForScore = leaderboardIdForScore;
            staticLeaderboardIdForLevels = leaderboardIdForLevels;
        }
        else if (instance != this)
        {
            // A later copy, such as one a reloaded scene builds, destroys its whole object, so
            // only the first one's IDs ever reach the statics.
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        signIn(null);
    }

    void signIn(System.Action whenSignedIn)
    {
        Social.localUser.Authenticate(success =>
        {
            Debug.Log(success ? "SIGNED IN" : "SIGN IN FAILED");
            if (success && whenSignedIn != null)
                whenSignedIn();
        });
    }

    public static void reportScore(int score, string leaderboardId)
    {
        if (!Social.localUser.authenticated)
        {
            Debug.Log("NOT SIGNED IN, SCORE NOT REPORTED");
            return;
        }
        Social.ReportScore(score, leaderboardId, success => Debug.Log("REPORTED " + score + " TO " + leaderboardId + ": " + success));
    }

    public void showLeaderboard()
    {
        if (Social.localUser.authenticated)
            Social.ShowLeaderboardUI();
        else
            signIn(Social.ShowLeaderboardUI);
    }
}
