// Stand-in for the Google Play Games plugin's GooglePlayGames.PlayGamesPlatform (not the real
// plugin): the Social platform the game activates, with the members it calls. There is no Play
// Games service: signing in always succeeds with one local test identity, whose avatar is a file
// in the app's data folder, server auth codes are made locally, and achievement progress and the
// local player's leaderboard scores are held.
// Each callback runs before the call returns.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly PlayGamesClientConfiguration configuration;
        private readonly PlayGamesLocalUser user;
        private readonly Dictionary<string, double> achievementProgress = new Dictionary<string, double>();
        private readonly Dictionary<string, long> leaderboardScores = new Dictionary<string, long>();

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            user = new PlayGamesLocalUser(this);
        }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>
        /// The platform made by InitializeInstance, or one with the default configuration.
        /// </summary>
        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance != null)
            {
                Debug.Log("PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>
        /// Makes Play Games the platform that Social calls go to.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public bool IsAuthenticated()
        {
            return user.authenticated;
        }

        public string GetUserImageUrl()
        {
            if (!IsAuthenticated())
            {
                return null;
            }
            return user.ImageUrl;
        }

        /// <summary>
        /// Hands a one-time code for the game server to the callback: Success and the code once
        /// signed in, SignInRequired and null before.
        /// </summary>
        public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
        {
            if (!IsAuthenticated())
            {
                callback(CommonStatusCodes.SignInRequired, null);
                return;
            }
            callback(CommonStatusCodes.Success, "4/" + Guid.NewGuid().ToString("N"));
        }

        public IAchievement CreateAchievement()
        {
            return new PlayGamesAchievement(this);
        }

        /// <summary>
        /// Progress only rises; the callback says whether it was recorded (it needs a signed-in user
        /// and an achievement id).
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool recorded = IsAuthenticated() && !string.IsNullOrEmpty(achievementID);
            if (recorded)
            {
                double current;
                achievementProgress.TryGetValue(achievementID, out current);
                achievementProgress[achievementID] = Math.Max(current, Math.Min(100.0, progress));
            }
            if (callback != null)
            {
                callback(recorded);
            }
        }

        /// <summary>
        /// The achievements screen is a native screen, not shown headless.
        /// </summary>
        public void ShowAchievementsUI()
        {
            if (!IsAuthenticated())
            {
                Debug.Log("ShowAchievementsUI can only be called after authentication.");
            }
        }

        /// <summary>
        /// A board keeps the player's best score; the callback says whether the score was recorded
        /// (it needs a signed-in user and a leaderboard id).
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool recorded = IsAuthenticated() && !string.IsNullOrEmpty(board);
            if (recorded)
            {
                long best;
                leaderboardScores[board] = leaderboardScores.TryGetValue(board, out best) ? Math.Max(best, score) : score;
            }
            if (callback != null)
            {
                callback(recorded);
            }
        }

        /// <summary>
        /// The leaderboards screen is a native screen, not shown headless.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            if (!IsAuthenticated())
            {
                Debug.Log("ShowLeaderboardUI can only be called after authentication.");
            }
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new PlayGamesLeaderboard(this);
        }

        /// <summary>
        /// Fills the board's local user score when signed in and the board has an id. The local
        /// player is the only player this stand-in knows, so a scored player ranks first.
        /// </summary>
        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            var playGamesBoard = board as PlayGamesLeaderboard;
            bool loaded = IsAuthenticated() && playGamesBoard != null && !string.IsNullOrEmpty(board.id);
            if (loaded)
            {
                long score;
                playGamesBoard.LocalUserScore = leaderboardScores.TryGetValue(board.id, out score) ? new PlayGamesScore(score, 1) : null;
            }
            if (callback != null)
            {
                callback(loaded);
            }
        }
    }

    /// <summary>
    /// The signed-in player: a fixed local test identity once Authenticate has run.
    /// </summary>
    internal sealed class PlayGamesLocalUser : ILocalUser
    {
        private const string TestPlayerId = "g00000000000000000001";
        private const string TestPlayerName = "Test Player";

        private readonly PlayGamesPlatform platform;
        private bool signedIn;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            if (callback != null)
            {
                callback(true);
            }
        }

        public bool authenticated
        {
            get { return signedIn; }
        }

        public string id
        {
            get { return signedIn ? TestPlayerId : string.Empty; }
        }

        public string userName
        {
            get { return signedIn ? TestPlayerName : string.Empty; }
        }

        /// <summary>
        /// The avatar the player has loaded; none is loaded here (the image is at ImageUrl).
        /// </summary>
        public Texture2D image
        {
            get { return null; }
        }

        /// <summary>
        /// The test player's avatar: a file URL in the app's data folder.
        /// </summary>
        internal string ImageUrl
        {
            get
            {
                var path = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "play_games_avatar.png"));
                return new Uri(path).AbsoluteUri;
            }
        }
    }

    internal sealed class PlayGamesAchievement : IAchievement
    {
        private readonly PlayGamesPlatform platform;

        internal PlayGamesAchievement(PlayGamesPlatform platform)
        {
            this.platform = platform;
            id = string.Empty;
        }

        public string id { get; set; }
        public double percentCompleted { get; set; }

        public void ReportProgress(Action<bool> callback)
        {
            platform.ReportProgress(id, percentCompleted, callback);
        }
    }

    internal sealed class PlayGamesLeaderboard : ILeaderboard
    {
        private readonly PlayGamesPlatform platform;

        internal PlayGamesLeaderboard(PlayGamesPlatform platform)
        {
            this.platform = platform;
            id = string.Empty;
        }

        public string id { get; set; }

        public IScore localUserScore
        {
            get { return LocalUserScore; }
        }

        internal IScore LocalUserScore { get; set; }

        public void LoadScores(Action<bool> callback)
        {
            platform.LoadScores(this, callback);
        }
    }

    internal sealed class PlayGamesScore : IScore
    {
        internal PlayGamesScore(long value, int rank)
        {
            this.value = value;
            this.rank = rank;
        }

        public long value { get; private set; }
        public int rank { get; private set; }
    }
}
