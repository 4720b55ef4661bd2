using System;
using System.Collections.Generic;
using System.Reflection;
using Model;
using RaltaRa;
using UnityEngine;

/// <summary>
/// Mirrors the player's completed achievements on the device's games platform. Game Center ids
/// are the game's own achievement references (GameCenterIds); Play Games ids are looked up in
/// GPGSIds by constant name, matching the GameCenterIds constant of the same name. Achievements
/// without a native twin are not reported. Nothing is reported while the player is not signed in
/// to the platform; SyncAchievements catches up after sign-in.
/// </summary>
public static class NativeAchievementsManager
{
    private static Dictionary<string, string> playGamesIdsByReference;

    public static void CompleteAchievement(string achievementReference)
    {
        string nativeId = NativeId(achievementReference);
        if (nativeId == null || !NativeGamesPlatform.Authenticated)
        {
            return;
        }

        NativeGamesPlatform.UpdateAchievement(nativeId, 100.0, success =>
        {
            if (!success)
            {
                Debug.Log("NativeAchievementsManager: reporting " + achievementReference + " (" + nativeId + ") failed");
            }
        });
    }

    /// <summary>
    /// Reports every achievement the player has completed in the game, so the platform catches up
    /// with those completed while signed out or on another device. The platform keeps progress
    /// that is already there.
    /// </summary>
    public static void SyncAchievements()
    {
        if (!NativeGamesPlatform.Authenticated)
        {
            return;
        }

        foreach (PlayerAchievement achievement in PlayerAchievementStore.Completed)
        {
            CompleteAchievement(achievement.Reference);
        }
    }

    /// <summary>
    /// A Game Center developer tool; other platforms have no reset and only say so.
    /// </summary>
    public static void ResetGameCenterAchievements()
    {
        if (!UsesGameCenter)
        {
            Debug.Log("NativeAchievementsManager: this device's games platform is " + StandaloneAuthenticationHelper.GetDeviceGamePlatformCredentialType() + ", which has no achievement reset.");
            return;
        }

        Debug.Log("NativeAchievementsManager: resetting Game Center achievements is not available in this build.");
    }

    public static void ShowAchievementsUI()
    {
        NativeGamesPlatform.ShowAchievementsUI();
    }

    private static bool UsesGameCenter
    {
        get { return StandaloneAuthenticationHelper.GetDeviceGamePlatformCredentialType() == "game_center"; }
    }

    /// <summary>
    /// The platform's id for the achievement, or null when it has none there.
    /// </summary>
    private static string NativeId(string achievementReference)
    {
        if (string.IsNullOrEmpty(achievementReference))
        {
            return null;
        }

        if (playGamesIdsByReference == null)
        {
            playGamesIdsByReference = BuildPlayGamesIds();
        }

        string playGamesId;
        if (!playGamesIdsByReference.TryGetValue(achievementReference, out playGamesId))
        {
            return null;
        }
        // Every reference with a Play Games twin is also a Game Center id.
        return UsesGameCenter ? achievementReference : playGamesId;
    }

    /// <summary>
    /// Pairs the constants of both tables by name with case and underscores ignored, e.g.
    /// GameCenterIds.AchievementCollectibleGathererTier1 with
    /// GPGSIds.achievement_collectible_gatherer__tier_1.
    /// </summary>
    private static Dictionary<string, string> BuildPlayGamesIds()
    {
        var playGamesIdsByName = new Dictionary<string, string>();
        foreach (FieldInfo field in typeof(GPGSIds).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            if (field.IsLiteral && field.Name.StartsWith("achievement_", StringComparison.Ordinal))
            {
                playGamesIdsByName[ComparableName(field.Name)] = (string) field.GetRawConstantValue();
            }
        }

        var playGamesIdsByReference = new Dictionary<string, string>();
        foreach (FieldInfo field in typeof(GameCenterIds).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            string playGamesId;
            if (field.IsLiteral && playGamesIdsByName.TryGetValue(ComparableName(field.Name), out playGamesId))
            {
                playGamesIdsByReference[(string) field.GetRawConstantValue()] = playGamesId;
            }
        }
        return playGamesIdsByReference;
    }

    private static string ComparableName(string constantName)
    {
        return constantName.Replace("_", string.Empty).ToLowerInvariant();
    }
}
