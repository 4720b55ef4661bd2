/*
 * Caches leaderboard boards and per-board load states keyed by Leaderboard.Key, sends load and
 * score-adjust requests, and fills the cache from network listeners registered once in the static
 * constructor. Load must run before most calls, since it creates both dictionaries and hooks
 * ExpireAll to credential updates. A load goes through a LeaderboardLoadRequest that shares the
 * key's state. The matching listener then stores the board and, on the plain route, raises
 * OnLeaderboardLoad. Expiring drops cached boards and resets their states so the next load is not
 * throttled.
 */
using System;
using System.Collections.Generic;
using RaltaRa;
using RaltaRa.LitJson;
using Model;
using UnityEngine;
using UnityEngine.Events;
using View;
using Object = UnityEngine.Object;

public static class LeaderboardStore {
	private const string LAST_RANK_VIEWED = "_leaderboard_player_last_rank_viewed";

	private static bool loaded;
	
	private static Dictionary<Leaderboard.Key, LeaderboardLoadState> leaderboardLoadStatus;
	private static Dictionary<Leaderboard.Key, LeaderboardPayload.FullBoard> leaderboardData;

	public static event Action OnLeaderboardLoad;
	public static event Action OnLeaderboardLoadFailure;
	public static event Action OnLeaderboardExpired;

	public static LeaderboardPayload.RankChanges LastRankChanges { get; private set; }

	static LeaderboardStore() {
		NetworkManager.AddListener("LeaderboardLoad", HandleLeaderboardLoad);
		NetworkManager.AddListener("LeaderboardLoadFacebook", HandleFacebookLeaderboardLoad);
		NetworkManager.AddListener("LeaderboardAdjustScoreError", HandleLeaderboardAdjustScoreError);
		NetworkManager.AddListener("LeaderboardLoadError", HandleLeaderboardLoadError);
		NetworkManager.AddListener("LeaderboardLoadFacebookError", HandleLeaderboardLoadFacebookError);
		NetworkManager.AddListener("LeaderboardAdjustScoreRankChanges", HandleLeaderboardAdjustScoreRankChanges);
	}
	
	/// Returns an action to detach the listeners
	public static Action AttachSingleUseListenersForLoad(Action onLoad, Action onFailure) {
		// The three locals start null so each lambda can refer to the others. Whichever of load or
		// failure fires first removes both wrappers, so at most one callback runs, once.
		Action onSuccessWrapper = null; Action onFailureWrapper = null; Action detachListeners = null;
		detachListeners = () => {
			OnLeaderboardLoad -= onSuccessWrapper; 
			OnLeaderboardLoadFailure -= onFailureWrapper;
		};

		onSuccessWrapper = () => {
			detachListeners();
			onLoad.SafeInvoke();
		};

		onFailureWrapper = () => {
			detachListeners();
			onFailure.SafeInvoke();
		};

		OnLeaderboardLoad += onSuccessWrapper;
		OnLeaderboardLoadFailure += onFailureWrapper;
		return detachListeners;
	}

	/// <summary>
	/// A repeat call does nothing unless forced. Settings load first because load states and
	/// parameters read SettingsStore.
	/// </summary>
	public static void Load(bool force = false) {
		if (loaded && !force) return;

		SettingsStore.Load(force);

		leaderboardLoadStatus = new Dictionary<Leaderboard.Key, LeaderboardLoadState>();
		leaderboardData = new Dictionary<Leaderboard.Key, LeaderboardPayload.FullBoard>();

		loaded = true;

		AuthenticationStore.OnCredentialUpdate += ExpireAll;
	}
	
	public static void Unload() {
		loaded = false;
		
		AuthenticationStore.OnCredentialUpdate -= ExpireAll;
		
		OnLeaderboardLoad.UnsubscribeAll();
		OnLeaderboardLoadFailure.UnsubscribeAll();
	}
	
	public static void ResetRankChanges() {
		LastRankChanges = null;
	}

	public static bool RecentlyLoaded(Leaderboard.Key key) {
		return GetState(key).RecentlyLoaded;
	}

	public static void LoadLeaderboard(Leaderboard.Key key) {
		LoadLeaderboard(key.LeaderboardType, key.OtherReference);
	}

	/// <summary>
	/// Tournament keys send the tournament parameters, including key.Active. Any other type falls
	/// through to the daily parameters, with the same participation fields but no Active.
	/// </summary>
	public static void LoadLeaderboard(Leaderboard.Key key, PlayerTournamentParticipation tournamentParticipation) {
		if (key.LeaderboardType == "tournament_highest_score_leaderboard") {
			TournamentLeaderboardLoadParams parameters = new TournamentLeaderboardLoadParams();
			parameters.BucketReference = tournamentParticipation.TournamentBucketReference;
			parameters.BucketNumber = tournamentParticipation.TournamentBucketNumber;
			parameters.TournamentReference = tournamentParticipation.TournamentReference;
			parameters.Active = key.Active;
			new LeaderboardLoadRequest(key, GetState(key)).Execute(parameters);
		} else {
			DailyLeaderboardLoadParams parameters = new DailyLeaderboardLoadParams();
			parameters.BucketReference = tournamentParticipation.TournamentBucketReference;
			parameters.BucketNumber = tournamentParticipation.TournamentBucketNumber;
			parameters.TournamentReference = tournamentParticipation.TournamentReference;
			new LeaderboardLoadRequest(key, GetState(key)).Execute(parameters);
		}
	}

	/// <summary>
	/// The state is reset even when nothing is cached, so the next load is not held back by the
	/// interval. OnLeaderboardExpired fires only when a board was actually removed.
	/// </summary>
	public static void Expire(Leaderboard.Key key) {
		GetState(key).ResetLastUpdateTime();
		if (!leaderboardData.ContainsKey(key)) return;
		leaderboardData.Remove(key);
		OnLeaderboardExpired.SafeInvoke();
	}

	/// <summary>
	/// GetState may add to leaderboardLoadStatus but not to leaderboardData, so this enumeration is
	/// not disturbed. Unlike Expire, the event fires even when the cache was already empty.
	/// </summary>
	public static void ExpireAll() {
		foreach (Leaderboard.Key key in leaderboardData.Keys) {
			GetState(key).ResetLastUpdateTime();
		}
		leaderboardData.Clear();
		OnLeaderboardExpired.SafeInvoke();
	}

	public static LeaderboardPayload.FullBoard GetData(Leaderboard.Key key) {
		LeaderboardPayload.FullBoard data;
		leaderboardData.TryGetValue(key, out data);
		return data;
	}

	public static Model.LeaderboardEntry GetPlayerEntry(string leaderboardType, string stageReference = null) {
		return GetPlayerEntry(new Leaderboard.Key(leaderboardType, stageReference, true));
	}
	
	public static Model.LeaderboardEntry GetPlayerEntry(Leaderboard.Key key) {
		LeaderboardPayload.FullBoard data = GetData(key);
		if (data == null) return null;
		return data.PlayerEntry;
	}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 when nothing has been stored under this key and user.
	/// </summary>
	public static int GetLastPlayerRankViewed(Leaderboard.Key key) {
		return PlayerPrefs.GetInt(GetLastRankViewedKey(key, Valrovan.Instance.User.Id));
	}

	public static void UpdateLastRankViewed(Leaderboard.Key key, int rank) {
		PlayerPrefs.SetInt(GetLastRankViewedKey(key, Valrovan.Instance.User.Id), rank);
	}

	/// <summary>
	/// Null entries are dropped, and an empty result sends nothing. LastRankChanges is cleared so
	/// any later value comes from the rank-changes listener after this call.
	/// </summary>
	public static void AdjustScores(List<LeaderboardAdjustScoreParams> parameters, Action<List<string>> onFbIdsFetched = null) {
		List<LeaderboardAdjustScoreParams> safeParameters = parameters.Filter(p => p != null);
		if (!safeParameters.IsDefinedAndHasElements()) return;

		LastRankChanges = null;

		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams["leaderboard_types"] = safeParameters;

		// Captured by the success delegate and set only after friend IDs arrive. So the _facebook
		// twin of each board, e.g. ("all_time_facebook", null, true) for an all_time adjustment,
		// is expired only on that path.
		bool expireFacebookLeaderboards = false;
		Action<HTTPResponse> success = delegate(HTTPResponse response) {
			foreach (LeaderboardAdjustScoreParams p in safeParameters) {
				Expire(p.Key);
				if (expireFacebookLeaderboards) {
					Leaderboard.Key fbKey = Key(p.Key.LeaderboardType + "_facebook", p.Key.OtherReference, p.Key.Active);
					Expire(fbKey);
				}
			}
		};
		Action<HTTPResponse> failure = delegate(HTTPResponse response) {
		};
		
		// The friend-ID path needs both a callback and full authorization. If fetching IDs fails,
		// the scores are still sent, without the callback and without expiring the _facebook
		// boards.
		if (onFbIdsFetched != null && FacebookHelper.GetAuthStatus() == FacebookAuthStatus.FullyAuthorized) {
			AuthenticatedUserSocialDataManager.FetchFbFriendsIds(delegate(List<string> idList) {
				onFbIdsFetched(idList);
				expireFacebookLeaderboards = true;
				NetworkManager.SendObject("LeaderboardAdjustScores", eventParams, success, failure, null, 10f);
			}, delegate(string message) {
				NetworkManager.SendObject("LeaderboardAdjustScores", eventParams, success, failure, null, 10f);
			}, null);
		} else {
			NetworkManager.SendObject("LeaderboardAdjustScores", eventParams, success, failure, null, 10f);
		}
	}

	public static bool IsUpdating(string leaderboardType, string stageReference) {
		return GetState(leaderboardType, stageReference).Updating;
	}

	/// <summary>
	/// Creates a state on first use, so any key, even one never loaded, yields a ready state. This
	/// needs Load to have created the dictionary first.
	/// </summary>
	public static LeaderboardLoadState GetState(Leaderboard.Key key) {
		if (!leaderboardLoadStatus.ContainsKey(key)) { leaderboardLoadStatus[key] = new LeaderboardLoadState(); }
		return leaderboardLoadStatus[key];
	}

	/// <summary>
	/// Only these five types dispatch. Any other type, including tournament ones, does nothing here
	/// and needs the participation overload.
	/// </summary>
	private static void LoadLeaderboard(string leaderboardType, string stageReference) {
		if (leaderboardType == "all_time") {
			LoadAllTime();
		} else if (leaderboardType == "all_time_facebook") {
			LoadAllTimeFacebook();
		} else if (leaderboardType == "weekly_cumulative_earned") {
			LoadWeekly();
		} else if (leaderboardType == "stage_cumulative_earned") {
			LoadStageSpecific(stageReference, leaderboardType);
		} else if (leaderboardType == "stage_cumulative_earned_facebook") {
			LoadStageSpecificFacebook(stageReference, leaderboardType);
		}
	}

	private static void LoadWeekly() {
		Leaderboard.Key key = new Leaderboard.Key("weekly_cumulative_earned", null, true);
		new LeaderboardLoadRequest(key, GetState(key)).Execute(new WeeklyLeaderboardLoadParams());
	}

	private static void LoadAllTime() {
		Leaderboard.Key key = new Leaderboard.Key("all_time", null, true);
		new LeaderboardLoadRequest(key, GetState(key)).Execute(new AllTimeLeaderboardLoadParams());
	}

	private static void LoadAllTimeFacebook() {
		Leaderboard.Key key = new Leaderboard.Key("all_time_facebook", null, true);
		AllTimeLeaderboardLoadParams parameters = new AllTimeLeaderboardLoadParams();
		LoadFacebook(key, parameters);
	}

	private static void LoadStageSpecific(string stageReference, string leaderboardType) {
		Leaderboard.Key key = Key(leaderboardType, stageReference);
		StageCumulativeLoadParams parameters = new StageCumulativeLoadParams();
		parameters.StageReference = stageReference;
		new LeaderboardLoadRequest(key, GetState(key)).Execute(parameters);
	}

	private static void LoadStageSpecificFacebook(string stageReference, string leaderboardType) {
		Leaderboard.Key key = Key(leaderboardType, stageReference);
		StageCumulativeLoadParams parameters = new StageCumulativeLoadParams();
		parameters.StageReference = stageReference;
		LoadFacebook(key, parameters);
	}

	/// <summary>
	/// ReadyToUpdate is checked before the asynchronous friend fetch, but Updating is set only
	/// inside Execute, so Execute checks again once IDs arrive. The failure path sets Updating to
	/// false.
	/// </summary>
	private static void LoadFacebook(Leaderboard.Key key, LeaderboardLoadParams parameters) {
		LeaderboardLoadState state = GetState(key);
		if (!state.ReadyToUpdate) return;

		AuthenticatedUserSocialDataManager.FetchFbFriendsIds(delegate(List<string> idList) {
			parameters.FacebookIds = idList.ToArray();
			new LeaderboardLoadRequest(key, state).Execute(parameters);
		}, delegate(string message) { state.Updating = false; }, null);
	}

	private static Leaderboard.Key Key(string leaderboardType, string stageReference, bool active = true) {
		return new Leaderboard.Key(leaderboardType, stageReference, active);
	}

	private static void HandleLeaderboardLoad(NetworkDataEvent networkDataEvent) {
		LeaderboardPayload.FullBoard data = networkDataEvent.ToObject<LeaderboardPayload.FullBoard>();
		// The reference part is StageReference when present, otherwise TournamentReference,
		// matching how the load calls build keys. For example, a stage s1 payload is stored under
		// ("stage_cumulative_earned", "s1", Active).
		Leaderboard.Key key = Key(data.Leaderboard.LeaderboardType, data.Leaderboard.StageReference ?? data.Leaderboard.TournamentReference, data.Leaderboard.Active);
		leaderboardData[key] = data;
		OnLeaderboardLoad.SafeInvoke();
	}

	private static void HandleFacebookLeaderboardLoad(NetworkDataEvent networkDataEvent) {
		LeaderboardPayload.FullBoard data = networkDataEvent.ToObject<LeaderboardPayload.FullBoard>();
		// Appends _facebook to the payload's type, so stage s1 lands under
		// ("stage_cumulative_earned_facebook", "s1", Active), the key LoadStageSpecificFacebook
		// used.
		Leaderboard.Key key = Key(data.Leaderboard.LeaderboardType + "_facebook", data.Leaderboard.StageReference ?? data.Leaderboard.TournamentReference, data.Leaderboard.Active);
		leaderboardData[key] = data;
	}

	private static void HandleLeaderboardAdjustScoreError(NetworkDataEvent networkDataEvent) {
	}

	private static void HandleLeaderboardLoadError(NetworkDataEvent networkDataEvent) {
		OnLeaderboardLoadFailure.SafeInvoke();
	}

	private static void HandleLeaderboardLoadFacebookError(NetworkDataEvent networkDataEvent) {
	}

	private static void HandleLeaderboardAdjustScoreRankChanges(NetworkDataEvent networkDataEvent) {
		LastRankChanges = networkDataEvent.ToObject<LeaderboardPayload.RankChanges>();
	}

	/// <summary>
	/// Builds a per-user PlayerPrefs key. For type all_time and user 42 it is
	/// "all_time_leaderboard_player_last_rank_viewed_user_42"; with reference s1, "_stage_s1" goes
	/// before "_user_42".
	/// </summary>
	private static string GetLastRankViewedKey(Leaderboard.Key key, int userId) {
		return key.OtherReference == null
			? key.LeaderboardType + LAST_RANK_VIEWED + "_user_" + userId
			: key.LeaderboardType + LAST_RANK_VIEWED + "_stage_" + key.OtherReference + "_user_" + userId;
	}

	private static LeaderboardLoadState GetState(string lbType, string stageRef) {
		return GetState(Key(lbType, stageRef));
	}
}
