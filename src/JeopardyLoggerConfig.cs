/*
 * Starts analytics once and builds the context attached to logged events. Setup reads the active
 * environment, requests ad ids, starts Amazon Mobile Analytics, then the analog analytics, then
 * the logger singleton. If the Amazon init throws, its SQLite database is deleted and init is
 * tried once more with no further fallback. GetContextData gives only the user id and auth type
 * before a user is loaded, and a full snapshot afterwards. The define here makes the Conditional
 * SetupAnalogAnalytics calls compile.
 */
#define ANALOG_ENABLED

using com.adjust.sdk;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Utilities;

public static class JeopardyLoggerConfig
{
    private static string idfa;
    private static string googleAdId;
    private static bool initialized;

    public static void Setup()
    {
        if (initialized)
        {
            return;
        }
        // The flag is set before any setup work, so if a later step throws, a second Setup call
        // does not repeat anything.
        initialized = true;

        var activeEnvironment = EnvironmentStore.ActiveEnvironment;
        SetupAdIds();
        SetupAmazonMobileAnalytics(activeEnvironment, delegate()
        {
            RaltaRa.SingletonMonoBehaviour<AmazonMobileAnalytics>.Instance.TryDeleteSqliteDatabase();
            // The retry passes null, so a second failure is only logged.
            SetupAmazonMobileAnalytics(activeEnvironment, null);
        });
        SetupAnalogAnalytics(activeEnvironment);
        RaltaRa.SingletonMonoBehaviour<JeopardyLogger>.Instance.InitializeSingleton();
    }

    /// <summary>
    /// Of the overrides, only "win_streak" is read, and a null argument counts as empty. The early
    /// branch for a missing user ignores overrides.
    /// </summary>
    public static Dictionary<string, object> GetContextData(Dictionary<string, object> contextDataOverrides)
    {
        // If there are no override items, just create a dictionary to use below.
        if (contextDataOverrides == null)
        {
            contextDataOverrides = new Dictionary<string, object>();
        }
        Dictionary<string, object> contextData = new Dictionary<string, object>();
        if (Valrovan.Instance == null || Valrovan.Instance.User == null)
        {
            // user_id is only added once the store is loaded and the key exists.
            if (UserDataStore.Loaded && UserDataStore.Exists("user_id"))
            {
                contextData["user_id"] = UserDataStore.GetString("user_id");
            }
            if (AuthenticationStore.IsAuthenticated)
            {
                contextData["auth_type"] = AuthenticationStore.GetMostRecentCredential();
            }
            return contextData;
        }

        var user = Valrovan.Instance.User;
        contextData["user_id"] = user.Id.ToString();
        contextData["level"] = user.Level;
        contextData["xp"] = user.CumulativeXp;
        contextData["auth_type"] = AuthenticationStore.GetMostRecentCredential();
        contextData["hard_currency"] = PlayerItemStore.Get("hard_currency").Quantity;
        contextData["soft_currency"] = PlayerItemStore.Get("soft_currency").Quantity;
        contextData["social_points"] = UserDataStore.GetFloat("social_points", 0f);
        contextData["gem_tier"] = PlayerCollectibleStore.HighestCompleteTier;
        // An override value wins. For example, {"win_streak": 3} reports 3 whatever user.WinStreak
        // holds.
        contextData["win_streak"] = contextDataOverrides.ContainsKey("win_streak") ? contextDataOverrides["win_streak"] : user.WinStreak;

        contextData["idfa"] = idfa;
        // googleAdId is set by a callback from Adjust, so it stays null until that callback has
        // run.
        contextData["adid"] = googleAdId;

        if (InstallAttribution.Attribution != null)
        {
            // Attribution fields are added only when install attribution data exists.
            contextData["adjust_tracker_token"] = InstallAttribution.Attribution.trackerToken;
            contextData["adjust_tracker_name"] = InstallAttribution.Attribution.trackerName;
            contextData["adjust_network"] = InstallAttribution.Attribution.network;
            contextData["adjust_campaign"] = InstallAttribution.Attribution.campaign;
            contextData["adjust_adgroup"] = InstallAttribution.Attribution.adgroup;
            contextData["adjust_creative"] = InstallAttribution.Attribution.creative;
            contextData["adjust_click_label"] = InstallAttribution.Attribution.clickLabel;
        }
        return contextData;
    }

    public static void SetupAdIds()
    {
        idfa = Adjust.getIdfa();
        Adjust.getGoogleAdId((val) => googleAdId = val);
    }

    private static void SetupAmazonMobileAnalytics(Model.Environment environment, Action malformedExceptionAction = null)
    {
        try
        {
            RaltaRa.SingletonMonoBehaviour<AmazonMobileAnalytics>.Instance.Init(environment.AmazonMobileAnalyticsAppId, environment.AmazonMobileAnalyticsIdentityPoolId);
        }
        catch (Exception e)
        {
            Log.Exception("AmazonMobileAnalyticsInitException", e.Message);
            malformedExceptionAction.SafeInvoke();
        }
    }


    /// <summary>
    /// Calls to this method compile only when ANALOG_ENABLED is defined, as it is at the top of
    /// this file. Init exceptions are logged and swallowed, with no retry.
    /// </summary>
    [Conditional("ANALOG_ENABLED")]
    private static void SetupAnalogAnalytics(Model.Environment environment)
    {
        try
        {
            RaltaRa.SingletonMonoBehaviour<AnalogAnalytics>.Instance.Init(environment);
        }
        catch (Exception e)
        {
            Log.Exception("AnalogAnalyticsInitException", e.Message);
        }
    }
}
