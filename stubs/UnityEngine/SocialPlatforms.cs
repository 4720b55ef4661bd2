// Stand-in for the Unity engine's social API (not the real engine): UnityEngine.Social and the
// UnityEngine.SocialPlatforms interfaces the game uses. Social forwards to the active platform,
// which a platform plugin installs (Play Games does so in PlayGamesPlatform.Activate); until one
// is installed there is none.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        IAchievement CreateAchievement();

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void ShowAchievementsUI();

        void ReportScore(long score, string board, Action<bool> callback);

        void ShowLeaderboardUI();

        ILeaderboard CreateLeaderboard();

        void LoadScores(ILeaderboard board, Action<bool> callback);
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);

        bool authenticated { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);

        string id { get; set; }
        double percentCompleted { get; set; }
    }

    public interface IScore
    {
        long value { get; }
        int rank { get; }
    }

    /// <summary>
    /// One leaderboard of the platform; LoadScores fetches it, then localUserScore holds the local
    /// player's entry (null when the player has no score there).
    /// </summary>
    public interface ILeaderboard
    {
        void LoadScores(Action<bool> callback);

        string id { get; set; }
        IScore localUserScore { get; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        /// <summary>
        /// The platform every Social call goes to; null until a platform plugin installs itself.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get { return ActivePlatform().localUser; }
        }

        public static IAchievement CreateAchievement()
        {
            return ActivePlatform().CreateAchievement();
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            ActivePlatform().ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            ActivePlatform().ShowLeaderboardUI();
        }

        public static ILeaderboard CreateLeaderboard()
        {
            return ActivePlatform().CreateLeaderboard();
        }

        private static ISocialPlatform ActivePlatform()
        {
            if (Active == null)
            {
                throw new InvalidOperationException("No social platform is active.");
            }
            return Active;
        }
    }
}
