/*
 * Serves tournament definitions and their score buckets from reference data, plus leaderboards
 * that arrive separately as JSON or arrays. Load rebuilds the tournament list, the by-reference
 * lookup and the bucket lists grouped by tournament. Leaderboards stay null until
 * SetTournamentLeaderboards is called, and Load does not touch them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RaltaRa;
using RaltaRa.LitJson;
using UnityEngine;
using Model;

public static class TournamentStore {
  static bool loaded;
  static List<Tournament> tournaments;
  static Dictionary<string,Tournament> tournamentsByReference;
  static Dictionary<string,List<TournamentBucket>> tournamentBuckets;
  static Dictionary<String, TournamentLeaderboard> tournamentLeaderboardsByTournamentReference;

  public static void Load(bool force = false) {
    if (loaded && !force) {
      return;
    }

    ReferenceDataStore.Load(force);

    AddAllTournaments();
    AddAllTournamentBuckets();

    loaded = true;
  }

  public static void Unload() {
    loaded = false;
  }

  public static List<Tournament> All() {
    // Returns the live list, so changes made by callers affect the store.
    return tournaments;
  }

  public static List<Tournament> AllActive() {
    return All().FindAll(t => t.Active);
  }

  public static IEnumerable<string> AllReferences() {
    return new List<string>(tournamentsByReference.Keys);
  }

  class TournamentLeaderboardPayload {
    /// <summary>
    /// Maps the JSON "tournament_leaderboards" field onto this array.
    /// </summary>
    [JsonAlias("tournament_leaderboards", false)]
    public TournamentLeaderboard[] TournamentLeaderboards { get; set; }
  }

  public static void SetTournamentLeaderboards(string jsonString) {
    var payload = JsonMapper.ToObject<TournamentLeaderboardPayload>(jsonString);
    SetTournamentLeaderboards(payload.TournamentLeaderboards);
  }

  public static void SetTournamentLeaderboards(TournamentLeaderboard[] tournamentLeaderboards) {
    // Each call replaces all leaderboards; a later entry with the same tournament reference
    // overwrites an earlier one.
    tournamentLeaderboardsByTournamentReference = new Dictionary<string, TournamentLeaderboard>();
    for (int i = 0; i < tournamentLeaderboards.Length; i++) {
      tournamentLeaderboardsByTournamentReference[tournamentLeaderboards[i].TournamentReference] = tournamentLeaderboards[i];
    }
  }

  public static TournamentLeaderboard GetTournamentLeaderboard(string tournamentReference) {
    if (tournamentLeaderboardsByTournamentReference == null) { return null; }

    TournamentLeaderboard tournamentLeaderboard;

    tournamentLeaderboardsByTournamentReference.TryGetValue(tournamentReference, out tournamentLeaderboard);
    return tournamentLeaderboard;
  }

  public static Tournament Get(string reference) {
    if (tournamentsByReference.ContainsKey(reference)){
      return tournamentsByReference[reference];
    }

    return null;
  }

  public static TournamentBucket GetBucket(string tournamentReference, string bucketReference) {
    // An unknown tournament reference throws from the dictionary indexer, while an unknown bucket
    // reference gives null.
    return tournamentBuckets[tournamentReference].Find(bucket => bucket.Reference == bucketReference);
  }

  public static TournamentBucket GetBucket(string tournamentReference, int score) {
    var tournamentBucket = tournamentBuckets[tournamentReference].Find(bucket => bucket.Contains(score));
    // A score that no bucket contains falls back to the tournament's last bucket in reference-data
    // order. A list exists only once a bucket was added to it, so Last() always has an item.
    if (tournamentBucket == null) { tournamentBucket = tournamentBuckets[tournamentReference].Last(); }

    return tournamentBucket;
  }

  static void AddAllTournaments() {
    tournaments = new List<Tournament>(ReferenceDataStore.RefData.Tournaments);
    tournamentsByReference = new Dictionary<string,Tournament>();

    for (int i = 0; i < tournaments.Count; i++) {
      // With duplicate references, the lookup keeps the later tournament while the list holds
      // both.
      tournamentsByReference[tournaments[i].Reference] = tournaments[i];
    }
  }

  static void AddAllTournamentBuckets() {
    tournamentBuckets = new Dictionary<string,List<TournamentBucket>>();

    foreach (var dto in ReferenceDataStore.RefData.TournamentBuckets) {
      if (!tournamentBuckets.ContainsKey(dto.TournamentReference)) { tournamentBuckets[dto.TournamentReference] = new List<TournamentBucket>(); }
      tournamentBuckets[dto.TournamentReference].Add(dto);
    }
  }
}
