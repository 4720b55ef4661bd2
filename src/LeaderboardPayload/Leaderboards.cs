/*
 * Defines what moves between client and leaderboard server: payloads read from responses,
 * parameter objects sent for score adjustments and board loads, and a request with per-board state
 * that throttles loading. Each parameter subclass fixes its leaderboard_type in its constructor
 * and reads counts from SettingsStore. The score subclasses also derive the Leaderboard.Key that
 * is expired after an adjustment. LeaderboardLoadRequest checks its LeaderboardLoadState before
 * sending, marks it Updating, and clears that flag in whichever callback runs.
 */
using System;
using System.Collections.Generic;
using RaltaRa;
using RaltaRa.LitJson;
using UnityEngine;
using Object = UnityEngine.Object;
using Model;

#pragma warning disable CS0649
#pragma warning disable CS0169
#pragma warning disable CS0108
// ReSharper disable UnassignedReadonlyField

namespace LeaderboardPayload {
	public class FullBoard {
		[JsonAlias("leaderboard")] public readonly Model.Leaderboard Leaderboard;
		[JsonAlias("top_players")] public readonly List<LeaderboardEntry> TopEntries;
		[JsonAlias("player_entry")] public readonly LeaderboardEntry PlayerEntry;
		[JsonAlias("player_tier")] public readonly RewardTier PlayerTier;
		[JsonAlias("surrounding_entries")] public readonly List<LeaderboardEntry> SurroundingEntries;
		[JsonAlias("num_ahead_in_tier")] public readonly int NumAheadInTier;
	}

	public class RankChanges {
		[JsonAlias("rank_changes")] public readonly LeaderboardRankChange[] Changes;
	}
}

#pragma warning restore CS0649
#pragma warning restore CS0169
#pragma warning restore CS0108

/// <summary>
/// This constructor runs before each subclass constructor, so every adjust-score request carries
/// the above and below counts from settings. The subclass then sets the type and score.
/// </summary>
public abstract class LeaderboardAdjustScoreParams {
	protected LeaderboardAdjustScoreParams() {
		NumPlayersAbove = SettingsStore.GetInt("num_above_lb_rank_change");
		NumPlayersBelow = SettingsStore.GetInt("num_below_lb_rank_change");
	}

	[JsonAlias("leaderboard_type")] public string LeaderboardType { get; set; }
	[JsonAlias("facebook_ids")] public string[] FacebookIds { get; set; }
	[JsonAlias("num_players_above")] public int NumPlayersAbove { get; set; }
	[JsonAlias("num_players_below")] public int NumPlayersBelow { get; set; }
	[JsonAlias("score")] public long Score { get; set; }

	/// <summary>
	/// Names the board to expire after a successful adjustment. Each override is marked JsonIgnore
	/// so it is not sent.
	/// </summary>
	public abstract Leaderboard.Key Key { get; }
}

public class TournamentLeaderboardAdjustScoreParams : LeaderboardAdjustScoreParams {
	public TournamentLeaderboardAdjustScoreParams(string tournamentReference, string bucketReference, long score, int bucketNumber) {
		LeaderboardType = "tournament_highest_score_leaderboard";
		TournamentReference = tournamentReference;
		BucketReference = bucketReference;
		BucketNumber = bucketNumber;
		Score = score;

	}

	[JsonAlias("tournament_bucket_reference")] public string BucketReference { get; set; }
	[JsonAlias("tournament_bucket_number")] public int BucketNumber { get; set; }
	[JsonAlias("tournament_reference")] public string TournamentReference { get; set; }

	[JsonIgnore]
	public override Leaderboard.Key Key {
		get { return new Leaderboard.Key(LeaderboardType, TournamentReference, true); }
	}
}

/// <summary>
/// Same shape as the tournament variant with a different type, so its key includes
/// TournamentReference, e.g. ("daily_cumulative_earned", "t7", true).
/// </summary>
public class DailyLeaderboardAdjustScoreParams : LeaderboardAdjustScoreParams {
	public DailyLeaderboardAdjustScoreParams(string tournamentReference, string bucketReference, long score, int bucketNumber) {
		LeaderboardType = "daily_cumulative_earned";
		TournamentReference = tournamentReference;
		BucketReference = bucketReference;
		BucketNumber = bucketNumber;
		Score = score;

	}

	[JsonAlias("tournament_bucket_reference")] public string BucketReference { get; set; }
	[JsonAlias("tournament_bucket_number")] public int BucketNumber { get; set; }
	[JsonAlias("tournament_reference")] public string TournamentReference { get; set; }

	[JsonIgnore]
	public override Leaderboard.Key Key {
		get { return new Leaderboard.Key(LeaderboardType, TournamentReference, true); }
	}
}

public class WeeklyLeaderboardAdjustScoreParams : LeaderboardAdjustScoreParams {
	public WeeklyLeaderboardAdjustScoreParams(long score) {
		LeaderboardType = "weekly_cumulative_earned";
		Score = score;
	}

	[JsonIgnore]
	public override Leaderboard.Key Key {
		// With no reference, every weekly adjustment maps to one key, ("weekly_cumulative_earned",
		// null, true).
		get { return new Leaderboard.Key(LeaderboardType, null, true); }
	}
}

public class AllTimeLeaderboardAdjustScoreParams : LeaderboardAdjustScoreParams {
	public AllTimeLeaderboardAdjustScoreParams(long score) {
		LeaderboardType = "all_time";
		Score = score;
	}
	
	[JsonIgnore]
	public override Leaderboard.Key Key {
		get { return new Leaderboard.Key(LeaderboardType, null, true); }
	}
}

public class StageCumulativeLeaderboardAdjustScoreParams : LeaderboardAdjustScoreParams {
	public StageCumulativeLeaderboardAdjustScoreParams(string stageReference, long score) {
		LeaderboardType = "stage_cumulative_earned";
		StageReference = stageReference;
		Score = score;
	}
	
	[JsonAlias("stage_reference")] public string StageReference { get; set; }
	
	[JsonIgnore]
	public override Leaderboard.Key Key {
		get { return new Leaderboard.Key(LeaderboardType, StageReference, true); }
	}
}

/// <summary>
/// The base leaves LeaderboardType null and NumEntries 0, and subclass constructors set both.
/// FacebookIds stays null unless a friends load fills it, and that choice picks the route in
/// LeaderboardLoadRequest.
/// </summary>
public class LeaderboardLoadParams {
	public LeaderboardLoadParams() {}

	[JsonAlias("leaderboard_type")] public string LeaderboardType { get; set; }
	[JsonAlias("facebook_ids")] public string[] FacebookIds { get; set; }
	[JsonAlias("num_entries")] public int NumEntries { get; set; }
}

public class TournamentLeaderboardLoadParams : LeaderboardLoadParams {
	public TournamentLeaderboardLoadParams() {
		LeaderboardType = "tournament_highest_score_leaderboard";
		NumEntries = SettingsStore.GetInt("number_of_top_leaderboard_entries");
	}

	[JsonAlias("tournament_bucket_reference")] public string BucketReference { get; set; }
	[JsonAlias("tournament_bucket_number")] public int BucketNumber { get; set; }
	[JsonAlias("tournament_reference")] public string TournamentReference { get; set; }
	[JsonAlias("active")] public bool Active { get; set; }
}

public class DailyLeaderboardLoadParams : LeaderboardLoadParams {
	public DailyLeaderboardLoadParams() {
		LeaderboardType = "daily_cumulative_earned";
		NumEntries = SettingsStore.GetInt("number_of_top_leaderboard_entries");
	}

	[JsonAlias("tournament_bucket_reference")] public string BucketReference { get; set; }
	[JsonAlias("tournament_bucket_number")] public int BucketNumber { get; set; }
	[JsonAlias("tournament_reference")] public string TournamentReference { get; set; }
}

public class WeeklyLeaderboardLoadParams : LeaderboardLoadParams {
	public WeeklyLeaderboardLoadParams() {
		LeaderboardType = "weekly_cumulative_earned";
		NumEntries = SettingsStore.GetInt("number_of_top_leaderboard_entries");
	}
}

public class AllTimeLeaderboardLoadParams : LeaderboardLoadParams {
	public AllTimeLeaderboardLoadParams() {
		LeaderboardType = "all_time";
		NumEntries = SettingsStore.GetInt("number_of_top_leaderboard_entries");
	}
}

public class StageCumulativeLoadParams : LeaderboardLoadParams {
	public StageCumulativeLoadParams() {
		LeaderboardType = "stage_cumulative_earned";
		NumEntries = SettingsStore.GetInt("number_of_top_leaderboard_entries");
	}

	[JsonAlias("stage_reference")] public string StageReference { get; set; }
}

/// <summary>
/// Built per send around the state object LeaderboardStore keeps for the key, so the callbacks
/// change the same state that later checks read.
/// </summary>
public class LeaderboardLoadRequest {
	private readonly Leaderboard.Key key;
	private readonly LeaderboardLoadState state;

	public LeaderboardLoadRequest(Leaderboard.Key key, LeaderboardLoadState state) {
		this.key = key;
		this.state = state;
	}

	public void Execute(LeaderboardLoadParams parameters) {
		// Returns silently while a send is in flight, or within the refresh interval after the
		// last success. Setting Updating before sending makes a second Execute on the same state
		// stop here.
		if (!state.ReadyToUpdate) return;

		state.Updating = true;
		NetworkManager.SendObject(CreateRoute(parameters), parameters, OnSuccess, OnFailure, OnTimeout, 10f);
	}

	/// <summary>
	/// Only records timing; the response body is not read here.
	/// </summary>
	private void OnSuccess(HTTPResponse response) {
		state.SetAsUpdatedNow();
	}

	/// <summary>
	/// Failure and timeout clear Updating but leave LastUpdateTime, so a retry is held back only by
	/// the interval since the last success.
	/// </summary>
	private void OnFailure(HTTPResponse response) {
		state.Updating = false;
	}

	private void OnTimeout() {
		state.Updating = false;
	}

	/// <summary>
	/// Any non-empty FacebookIds array selects the friends route; null or empty selects the plain
	/// one.
	/// </summary>
	private string CreateRoute(LeaderboardLoadParams parameters) {
		return (parameters.FacebookIds != null && parameters.FacebookIds.Length > 0) ? "LeaderboardLoadFacebook" : "LeaderboardLoad";
	}
}

/// <summary>
/// Starting LastUpdateTime at DateTime.MinValue makes the elapsed time huge, so a new state is
/// ready to update and not RecentlyLoaded.
/// </summary>
public class LeaderboardLoadState {
	public LeaderboardLoadState() {
		LastUpdateTime = DateTime.MinValue;
	}

	private int MinimumSecondsBetweenRefreshes {
		get { return SettingsStore.GetInt("minimum_seconds_between_leaderboard_refreshes"); }
	}

	private bool EnoughTimeSinceLastUpdate {
		// Worked example: with the setting at 30 and a success 20 seconds ago, 20 < 30, so this is
		// false, RecentlyLoaded is true and ReadyToUpdate is false. The setting is reread on every
		// check.
		get { return (SystemTime.Now - LastUpdateTime).TotalSeconds >= MinimumSecondsBetweenRefreshes; }
	}

	public bool RecentlyLoaded {
		get { return !EnoughTimeSinceLastUpdate; }
	}

	public bool ReadyToUpdate {
		get {
			if (Updating) return false;
			return EnoughTimeSinceLastUpdate;
		}
	}

	public bool Updating { get; set; }
	public DateTime LastUpdateTime { get; set; }

	public void SetAsUpdatedNow() {
		Updating = false;
		LastUpdateTime = SystemTime.Now;
	}

	/// <summary>
	/// Putting the time back to MinValue lets the next Execute send even inside the interval, as
	/// long as no send is in flight.
	/// </summary>
	public void ResetLastUpdateTime() {
		LastUpdateTime = DateTime.MinValue;
	}
}
