/*
 * Builds an event's logging key and loads its icon, lobby button, reward prefab and reward
 * animator from the event's asset bundle. UpdateAssetBundleState reports whether that bundle is
 * ready, and it starts a load when the event falls inside the preload window.
 */
using UnityEngine;
using Model;
using AssetBundles;
using Event = Model.Event;

public static class EventExtensions {
    public static string LoggingReference(this Event evt) {
        // The start's two-digit year and month make runs of the same reference in different months
        // log under different keys.
        return "event_" + evt.Reference + "_" + evt.Start.ToString("yyMM");
    }

    public static Sprite Icon(this Event evt) {
        return AssetBundleManager.LoadAsset<Sprite>(evt.AssetBundleName, "icon");
    }

    public static Sprite ButtonImage(this Event evt) {
        return AssetBundleManager.LoadAsset<Sprite>(evt.AssetBundleName, "lobby_button");
    }

    public static GameObject RewardPrefab(this Event evt) {
        return AssetBundleManager.LoadAsset<GameObject>(evt.AssetBundleName, "event_reward");
    }

    public static RuntimeAnimatorController GetRewardAnimatorController(this Event evt) {
        return AssetBundleManager.LoadAsset<RuntimeAnimatorController>(evt.AssetBundleName, "results_event_progression_animatable_reward");
    }

    public static bool UpdateAssetBundleState(this Event evt) {
        // An event without a bundle counts as ready only when it also has no stage.
        if (evt.AssetBundleName == null) return evt.Stage == null;
        if (evt.Stage.Disabled) return false;

        var state = AssetBundleManager.GetAssetBundleState(evt.AssetBundleName);
        if (state == AssetBundleState.Ready) return true;
        // Any state other than Ready or Notloaded reports not ready and starts nothing.
        if (state != AssetBundleState.Notloaded) return false;

        var currentTime = SystemTime.Now;
        var preloadTime = currentTime.AddHours(SettingsStore.GetInt("asset_bundle_preload_time_hours"));
        // Loading starts only once the event begins within the configured hours and has not
        // finished; with a setting of 24, an event starting in 30 hours is skipped.
        if (preloadTime < evt.Start || currentTime > evt.Finish) return false;

        AssetBundleManager.LoadOrDownloadAssetBundle(evt.AssetBundleName, evt.Stage.AssetBundleUrl, evt.Stage.AssetBundleVersion);
        // Returns false even after starting the load; readiness is reported only by a later call
        // that finds the Ready state.
        return false;
    }
}
