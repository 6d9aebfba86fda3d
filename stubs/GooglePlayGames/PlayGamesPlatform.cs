// Stand-in for the Google Play Games plug-in's platform (PlayGamesPlatform, PlayGamesClientConfiguration) and
// for Unity's Social API that it is activated under (Social, ISocialPlatform, ILocalUser). Each
// InitializeInstance is a fresh device, signed out. Sign-in succeeds unless refuseSignIn is set (a test's own
// call). Achievement progress and leaderboard scores are recorded for the signed-in player and printed. Saved
// games are files in cloudFolder (SavedGameClient), which the host names with --cloud.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Active is null until PlayGamesPlatform.Activate sets it, so every Social call before
        /// that throws. Unity itself gives a default platform instead.
        /// </summary>
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool savedGamesEnabled { get; private set; }

        public class Builder
        {
            bool savedGames;
            public Builder EnableSavedGames() { savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { savedGamesEnabled = savedGames }; }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static string cloudFolder = "cloud";
        public static bool refuseSignIn;

        public static PlayGamesPlatform Instance { get; private set; }

        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly SavedGameClient savedGames;
        bool signedIn;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            savedGames = configuration.savedGamesEnabled ? new SavedGameClient(this) : null;
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(configuration); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return signedIn; } }
        public bool IsAuthenticated() { return signedIn; }
        public SavedGameClient SavedGame { get { return savedGames; } }

        /// <summary>
        /// Answers at once with no sign-in screen, and the callback also gets false when
        /// refuseSignIn is set.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = !refuseSignIn;
            Debug.Log("Google Play Games: sign-in " + (signedIn ? "succeeded" : "refused"));
            if (callback != null) callback(signedIn);
        }

        public void SignOut()
        {
            signedIn = false;
            Debug.Log("Google Play Games: signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn)
            {
                double before;
                achievements[achievementID] = Math.Max(progress, achievements.TryGetValue(achievementID, out before) ? before : 0);
                Debug.Log("Google Play Games: achievement " + achievementID + " at " + achievements[achievementID] + "%");
            }
            if (callback != null) callback(signedIn);
        }

        /// <summary>
        /// The highest score is kept as the best, whatever order the board ranks in. Nothing is
        /// sent while signed out, and the callback then gets false.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                long best;
                scores[board] = Math.Max(score, scores.TryGetValue(board, out best) ? best : long.MinValue);
                Debug.Log("Google Play Games: score " + score + " on " + board + " (best " + scores[board] + ")");
            }
            if (callback != null) callback(signedIn);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Google Play Games: achievements " + (signedIn ? string.Join(", ", achievements) : "need a sign-in"));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Google Play Games: leaderboards " + (signedIn ? string.Join(", ", scores) : "need a sign-in"));
        }
    }
}
