/*
 * Builds Play Store links for the running app: Type always reports PLAY_STORE, and the three
 * static URLs are built once, when the class is first used, from a market details link plus the
 * bundle identifier.
 */
using UnityEngine;

public static class AppStore
{
    public enum AppStoreType
    {
        APP_STORE,
        PLAY_STORE,
        NONE
    }

    public static AppStoreType Type
    {
        get
        {
            return AppStoreType.PLAY_STORE;
        }
    }

    public static readonly string ForceUpdateUrl = Url("jeopardy_force_update");
    public static readonly string ReviewLobbyUrl = Url("jeopardy_review_lobby");
    public static readonly string ReviewResultsUrl = Url("jeopardy_review_results");

    public static string Url(string campaignName)
    {
        return "market://details?id=" + Application.bundleIdentifier;
    }
}
