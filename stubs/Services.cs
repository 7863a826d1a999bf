// Stand-ins for the outside services: Unity Ads (UnityEngine.Advertisements), which prints what it shows and
// lets a rewarded ad be watched to the end; the Social API (UnityEngine.Social), which signs the local user in
// and keeps each board's best score; and Facebook's SDK (Facebook.Unity.FB), which prints each app event.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;
        public static void Initialize(string gameId) => initialized = true;

        /// <summary>Watched to the end once initialized; failed before.</summary>
        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            var result = initialized ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("AD " + placementId + ": " + result);
            showOptions?.resultCallback?.Invoke(result);
        }

        public static class Banner
        {
            public static void Show(string placementId) => Debug.Log("BANNER SHOWN " + placementId);
            public static void Hide(bool destroy) => Debug.Log("BANNER HIDDEN");
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        static readonly Dictionary<string, long> best = new Dictionary<string, long>();
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated && (!best.TryGetValue(board, out long b) || score > b)) best[board] = score;
            callback(localUser.authenticated);
        }
        public static void ShowLeaderboardUI()
        {
            foreach (var board in best) Debug.Log("LEADERBOARD " + board.Key + ": " + board.Value);
        }
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
            => UnityEngine.Debug.Log("APP EVENT " + logEvent);
    }
}
