/*
 * Decides when interstitial and rewarded video ads may be shown, loads and shows them through the
 * Google Mobile Ads SDK, and caps rewarded ads per time window. Each load or show registers the
 * caller's action with AdCallbackHandler under a callback type. The SDK event handlers here mark
 * that type ready, and the handler runs it on a later Update. Ad references are cleared after a
 * close or a failure. Both loaders return early while an ad object exists, so this clearing is
 * what lets the next load proceed.
 */
using System;
using System.Collections.Generic;

using GoogleMobileAds.Api;

using UnityEngine;
using UnityEngine.Events;

using Model;

public static class AdManager
{
	private static InterstitialAd interstitialAd;
	private static RewardBasedVideoAd rewardedAd;

	/// <summary>
	/// RewardBasedVideoAd.Instance is one shared object, so this flag keeps its event handlers from
	/// being added again on every load.
	/// </summary>
	private static bool setRewardedAdHandlers = false;

	private static List<string> testDeviceIds = new List<string>();

	/// <summary>
	/// Keys into UserDataStore and SettingsStore for the rewarded cap: the window start, the ads
	/// watched in it, the cap, and the window length in hours.
	/// </summary>
	private const string FIRST_WATCH_TIME = "rewarded_ads_first_watch_time_today";
	private const string MAX_ADS_PER_PERIOD = "rewarded_ads.max_ads_per_period";
	private const string ADS_PERIOD = "rewarded_ads.max_ads_period_hours";
	private const string ADS_WATCHED = "rewarded_ads_watched_today";

	public static bool InterstitialAdReady
	{
		get
		{
			return interstitialAd != null && interstitialAd.IsLoaded();
		}
	}

	public static bool RewardedAdReady
	{
		get
		{
			return rewardedAd != null && rewardedAd.IsLoaded();
		}
	}

	public static bool LoadingRewardedAd
	{
		get
		{
			// Failure handlers null the reference, so an ad object that exists but is not loaded
			// means a request is still pending.
			return rewardedAd != null && !rewardedAd.IsLoaded();
		}
	}

	public static bool ShouldShowRemoveAdsWithPurchaseLangForUser(User user)
	{
		return !user.AdFree;
	}

	public static bool ShouldShowInterstitialOnReplay(User user, int minLevelToShowAds)
	{
		return ShouldShowInterstitialAdsForUser(user, minLevelToShowAds) && Feature.Enabled("interstitial_ads.on_replay");
	}

	public static bool ShouldShowInterstitialBetweenRounds(User user, int minLevelToShowAds)
	{
		return ShouldShowInterstitialAdsForUser(user, minLevelToShowAds) && Feature.Enabled("interstitial_ads.between_rounds");
	}

	public static bool ShouldShowInterstitialBeforeResults(User user, int minLevelToShowAds)
	{
		// Results-screen interstitials act as the fallback placement, shown only when both the
		// replay and between-rounds placements are off.
		bool interstitialAdPlacementsAreDisabled = Feature.Disabled("interstitial_ads.on_replay") && Feature.Disabled("interstitial_ads.between_rounds");
		return ShouldShowInterstitialAdsForUser(user, minLevelToShowAds) && interstitialAdPlacementsAreDisabled;
	}

	public static bool ShouldShowInterstitialAdsForUser(User user, int minLevelToShowAds)
	{
		// The level gate comes first, so even the always-show flag cannot show ads below the
		// minimum; for example, level 2 with a minimum of 3 gives false.
		if (user.Level < minLevelToShowAds) {
			return false;
		}
		if (AlwaysShowAds()) {
			return true;
		}
		return !user.AdFree;
	}

	public static bool ShouldShowRewardedAds()
	{
		if (AlwaysShowAds()) {
			int debugAds = UserDataStore.GetInt(ADS_WATCHED);
			return true;
		}
		// A missing window start is stored as DateTime.MinValue, so the elapsed time is huge and
		// the check below treats the window as expired.
		if (!UserDataStore.Exists(FIRST_WATCH_TIME)) {
			UserDataStore.Set(FIRST_WATCH_TIME, Gilbert.StringFromDate(DateTime.MinValue));
		}
		TimeSpan maxDuration = new TimeSpan(SettingsStore.GetInt(ADS_PERIOD), 0, 0);
		DateTime firstWatchedToday = Gilbert.DateFromString(UserDataStore.GetString(FIRST_WATCH_TIME));
		// Once the window has passed, the cap no longer applies; for example, with a 24-hour
		// period and a start 25 hours ago this returns true whatever the count.
		if ((SystemTime.Now - firstWatchedToday) > maxDuration) {
			return true;
		}
		int maxAdsPerPeriod = SettingsStore.GetInt(MAX_ADS_PER_PERIOD);
		int adsWatched = UserDataStore.GetInt(ADS_WATCHED);
		// Otherwise the count must be below the cap: with a cap of 3, counts 0 to 2 allow another
		// ad.
		return adsWatched < maxAdsPerPeriod;
	}

	public static void TrackWatchedRewardedAd()
	{
		TimeSpan maxDuration = new TimeSpan(SettingsStore.GetInt(ADS_PERIOD), 0, 0);
		if (!UserDataStore.Exists(FIRST_WATCH_TIME)) {
			UserDataStore.Set(FIRST_WATCH_TIME, Gilbert.StringFromDate(DateTime.MinValue));
		}
		DateTime firstWatchedToday = Gilbert.DateFromString(UserDataStore.GetString(FIRST_WATCH_TIME));
		int adsWatched = UserDataStore.GetInt(ADS_WATCHED);
		// An expired window restarts at now with this ad as the first. For example, with a cap of
		// 3 per 24 hours, ads at 10:00, 12:00 and 14:00 give counts 1, 2 and 3. The next ad
		// counted after 10:00 the following day resets the count to 1.
		if ((SystemTime.Now - firstWatchedToday) > maxDuration) {
			UserDataStore.Set(FIRST_WATCH_TIME, Gilbert.StringFromDate(SystemTime.Now));
			UserDataStore.Set(ADS_WATCHED, 1);
		}
		else {
			int adsWatchedNext = adsWatched + 1;
			UserDataStore.Set(ADS_WATCHED, adsWatchedNext);
		}
	}

	public static void Initialize()
	{
		SettingsStore.Load();
	}

	public static bool LoadInterstitialAd(UnityAction onLoaded = null)
	{
		// Returns false without loading while an earlier ad still exists; the reference is cleared
		// only when that ad closes or fails to load.
		if (interstitialAd != null) {
			return false;
		}

		string adUnitId = GetInterstitialAdUnitId();
		interstitialAd = new InterstitialAd(adUnitId);
		AdRequest.Builder requestBuilder = new AdRequest.Builder();
		AdRequest request = requestBuilder.Build();
		interstitialAd.LoadAd(request);
		// A null onLoaded removes any load callback left from an earlier call, since
		// RegisterCallback unregisters on null.
		AdCallbackHandler.Instance.RegisterCallback(AdCallbackHandler.CallbackType.OnInterstitialAdLoaded, onLoaded);

		interstitialAd.OnAdLoaded += HandleOnInterstitialAdLoaded;
		interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;
		interstitialAd.OnAdFailedToLoad += HandleOnInterstitialAdFailedToLoad;
		interstitialAd.OnAdOpening += HandleOnInterstitialAdOpening;
		return true;
	}

	public static void LoadRewardedAd(UnityAction onLoad = null)
	{
		if (rewardedAd != null) {
			return;
		}
		rewardedAd = RewardBasedVideoAd.Instance;
		AdRequest.Builder requestBuilder = new AdRequest.Builder();
		AdRequest request = requestBuilder.Build();
		rewardedAd.LoadAd(request, GetRewardedAdUnitId());
		AdCallbackHandler.Instance.RegisterCallback(AdCallbackHandler.CallbackType.OnRewardedAdLoaded, onLoad);

		if (!setRewardedAdHandlers) {
			rewardedAd.OnAdRewarded += HandleOnRewardedAdRewarded;
			rewardedAd.OnAdLoaded += HandleOnRewardedAdLoaded;
			rewardedAd.OnAdFailedToLoad += HandleOnRewardedAdFailedToLoad;
			rewardedAd.OnAdClosed += HandleOnRewardedAdClosed;
			setRewardedAdHandlers = true;
		}
	}

	public static void ShowInterstitialAd(UnityAction onAdOpening, UnityAction whenDone)
	{
		// With no loaded ad, the caller's continuation runs at once instead of waiting for a close
		// event.
		if (!InterstitialAdReady) {
			whenDone.SafeInvoke();
			return;
		}
		AdCallbackHandler.Instance.RegisterCallback(AdCallbackHandler.CallbackType.OnInterstitialAdOpening, onAdOpening);
		AdCallbackHandler.Instance.RegisterCallback(AdCallbackHandler.CallbackType.OnInterstitialAdClosed, whenDone);
		interstitialAd.Show();
	}

	public static void ShowRewardedAd(UnityAction whenRewarded, UnityAction whenClosed, UnityAction ifUnableToShow = null)
	{
		ShouldShowRewardedAds();
		if (!RewardedAdReady) {
			ifUnableToShow.SafeInvoke();
			return;
		}
		AdCallbackHandler.Instance.RegisterCallback(AdCallbackHandler.CallbackType.OnRewardedAdRewarded, whenRewarded);
		AdCallbackHandler.Instance.RegisterCallback(AdCallbackHandler.CallbackType.OnRewardedAdClosed, whenClosed);
		rewardedAd.Show();
	}

	public static void CleanUpFromInterstitialAd()
	{
		if (interstitialAd != null) {
			interstitialAd.Destroy();
			interstitialAd = null;
		}
	}

	public static void ClearRewardedLoadCallback()
	{
		AdCallbackHandler.Instance.UnregisterCallback(AdCallbackHandler.CallbackType.OnRewardedAdLoaded);
	}

	private static void HandleOnRewardedAdRewarded(object sender, Reward args)
	{
		TrackWatchedRewardedAd();
		// Clearing the reference on reward as well as on close lets LoadRewardedAd request a fresh
		// ad.
		rewardedAd = null;
		AdCallbackHandler.Instance.SetReady(AdCallbackHandler.CallbackType.OnRewardedAdRewarded);
	}

	private static void HandleOnRewardedAdClosed(object sender, EventArgs args)
	{
		rewardedAd = null;
		AdCallbackHandler.Instance.SetReady(AdCallbackHandler.CallbackType.OnRewardedAdClosed);
	}

	private static void HandleOnRewardedAdLoaded(object sender, EventArgs args)
	{
		AdCallbackHandler.Instance.SetReady(AdCallbackHandler.CallbackType.OnRewardedAdLoaded);
	}

	private static void HandleOnRewardedAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		rewardedAd = null;
	}

	private static void HandleOnInterstitialAdOpening(object sender, EventArgs args)
	{
		AdCallbackHandler.Instance.SetReady(AdCallbackHandler.CallbackType.OnInterstitialAdOpening);
	}

	private static void HandleOnInterstitialAdLoaded(object sender, EventArgs args)
	{
		AdCallbackHandler.Instance.SetReady(AdCallbackHandler.CallbackType.OnInterstitialAdLoaded);
	}

	private static void HandleOnInterstitialAdClosed(object sender, EventArgs args)
	{
		AdCallbackHandler.Instance.SetReady(AdCallbackHandler.CallbackType.OnInterstitialAdClosed);
		// The ready flag is set before the ad is destroyed, and the cleanup also clears the
		// reference so LoadInterstitialAd can start again.
		CleanUpFromInterstitialAd();
	}

	private static void HandleOnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		CleanUpFromInterstitialAd();
	}

	private static void AddTestDevices(AdRequest.Builder builder)
	{
		if (PlayerPrefs.GetInt("Debug_DontAddTestDeviceIds") == 0) {
			builder.AddTestDevice("SIMULATOR");
			foreach (string testDeviceId in testDeviceIds) {
				builder.AddTestDevice(testDeviceId);
			}
		}
	}

	/// <summary>
	/// A stored value of 1 bypasses the ad-free check and the rewarded cap, though not the level
	/// minimum.
	/// </summary>
	private static bool AlwaysShowAds()
	{
		return JPlayerPrefs.GetInt("always_show_ads", 0) == 1;
	}

	private static string GetRewardedAdUnitId()
	{
		return SettingsStore.GetString("google_admob_android_rewarded_ad_unit_id");
	}

	private static string GetInterstitialAdUnitId()
	{
		return SettingsStore.GetString("google_admob_android_interstitial_ad_unit_id");
	}
}
