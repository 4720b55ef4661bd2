using System;
using RaltaRa;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The game's one leaderboard on the device's games platform (Play Games or Game Center), reached
/// through UnityEngine.Social. Nothing goes to the platform while the player is not signed in to
/// it.
/// </summary>
public static class NativeLeaderboardManager
{
    private static string LeaderboardId
    {
        get
        {
            return StandaloneAuthenticationHelper.GetDeviceGamePlatformCredentialType() == "game_center"
                ? GameCenterIds.GlobalLeaderboardId
                : GPGSIds.leaderboard_all_time_jd;
        }
    }

    /// <summary>
    /// onDone gets whether the platform recorded the score; false at once when signed out.
    /// </summary>
    public static void ReportScore(long score, Action<bool> onDone)
    {
        if (!NativeGamesPlatform.Authenticated)
        {
            onDone.SafeInvoke(false);
            return;
        }

        Social.ReportScore(score, LeaderboardId, success => onDone.SafeInvoke(success));
    }

    /// <summary>
    /// Loads the board and hands the player's own rank and score to onResult, (0, 0) when the
    /// player has no score there yet. onResult is not called when signed out or when the board
    /// does not load.
    /// </summary>
    public static void GetRankAndScoreOfLocalUser(Action<int, long> onResult)
    {
        if (!NativeGamesPlatform.Authenticated)
        {
            return;
        }

        ILeaderboard board = Social.CreateLeaderboard();
        board.id = LeaderboardId;
        board.LoadScores(success =>
        {
            if (!success || onResult == null)
            {
                return;
            }

            IScore own = board.localUserScore;
            onResult(own == null ? 0 : own.rank, own == null ? 0 : own.value);
        });
    }

    public static void ShowLeaderboardUI()
    {
        if (!NativeGamesPlatform.Authenticated)
        {
            Debug.Log("NativeLeaderboardManager: sign in to the games platform to see its leaderboard.");
            return;
        }

        Social.ShowLeaderboardUI();
    }
}
