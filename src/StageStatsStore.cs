/*
 * Caches per-stage play statistics from the database by stage reference. For stages without stats
 * it seeds values from the highest ordinary stage that has stats, or from settings. Load needs
 * Database, SettingsStore and StageStore loaded first. Write and Replace change the database,
 * while Refresh and Get change only the in-memory cache.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Model;

using System.Data;

public static class StageStatsStore {
  
  static Dictionary<string,StageStats> stats;
  static bool loaded;

  public static List<StageStats> AllStats {
    get { return new List<StageStats>(stats.Values); }
  }

  public static void Unload() {
    loaded = false;
  }

  public static void Load(bool force = false) {
    if (loaded && !force) {
      return;
    }

    Database.Load();
    SettingsStore.Load(force);
    StageStore.Load(force);

    Reset();

    using(var reader = Database.ReadTable<StageStats>())
    {
      while(reader.Read())
      {
        var model = Database.ReadRow<StageStats>(reader);
        // Dictionary.Add throws if two rows share a StageReference.
        stats.Add(model.StageReference, model);
      }
    }

    loaded = true;
  }

  public static void RemoveAll(){
    stats = new Dictionary<string, StageStats>();
    Database.DeleteAll<StageStats>();
  }

  public static StageStats Get(string reference){
    StageStats value;
    stats.TryGetValue(reference, out value);

    if (value == null)
    {
      // Missing stats are built here; when the stage lookup yields null, nothing is cached and
      // null is returned.
      value = new StageStats(reference, 0f, 0f, 0, 1);

      // Stage isn't unlocked
      if (value.Stage == null) { return null; }

      var highestStageStat = HighestStageStat();
      var stage = StageStore.Get(reference);
      if (highestStageStat == null)
      {
        value.AverageRtp = SettingsStore.GetFloat("initial_player_rtp_for_ai");
        value.AverageScore = SettingsStore.GetFloat("initial_player_winning_score_for_ai");
      }
      else
      {
        value.AverageRtp    = highestStageStat.AverageRtp;
        value.AverageScore  = highestStageStat.AverageScore;
        value.GamesPlayed   = highestStageStat.GamesPlayed;

        // Special stages copy rate and score from the highest stage but take their games-played
        // count from the event-stage setting. This override applies only when some earlier stat
        // exists.
        if (stage != null && stage.Special) { value.GamesPlayed = SettingsStore.GetInt("initial_games_played_for_event_stage"); }
      }
      // The seeded stats are cached in memory only; nothing is written to the database here.
      stats.Add(reference, value);
    }

    return value;
  }

  public static bool Exists(string reference){
    return stats.ContainsKey(reference);
  }

  public static void Reset(){
    stats = new Dictionary<string,StageStats>();
  }

  public static void Replace(IEnumerable<StageStats> stageStats) {
    // The delete and the saves run in one transaction, and the cache is left as it is, so Refresh
    // is needed to update it.
    using (var t = new Transaction()) {
      Database.DeleteAll<StageStats>();
      foreach(StageStats stageStat in stageStats) {
        Database.Save<StageStats>(stageStat);
      }
      t.Commit();
    }
  }

  public static void Write(StageStats stageStats) {
    stageStats.SetGuid();
    stageStats.Status = SyncStatus.Updated;
    Database.Save(stageStats);
  }

  public static void Refresh(List<StageStats> stageStatsInstances) {
    foreach (var stageStat in stageStatsInstances) {
      stats[stageStat.StageReference] = stageStat;
    }
  }

  public static StageStats HighestStageStat(){
    var allStages = StageStore.All();
    // All() sorts by level requirement ascending, so walking backwards finds the highest
    // non-special stage that has cached stats.
    for (int i = allStages.Length - 1; i >= 0; i--) {
      var stage = allStages[i];
      if (!stage.Special && stats.ContainsKey(stage.Reference)) {
        return stats[stage.Reference];
      }
    }

    return null;
  }
}
