/*
 * Keeps the stages from reference data and answers progression questions by player level: which
 * stages are unlocked, which comes next and which first enables a feature. Nearly every query goes
 * through All(), which drops disabled or hidden stages and sorts by LevelRequirement. As a result,
 * "first" and "last" mean the lowest and highest requirement. EventStore and ReferenceDataStore
 * are loaded before the stage table is built.
 */
using System.Collections.Generic;
using System.Linq;
using Model;

public static class StageStore{
  static Dictionary<string,Stage> stages;
  static bool loaded;

  public static void Unload() {
    loaded = false;
  }

  public static void Load(bool force = false) {
    if (loaded && !force) {
      return;
    }

    EventStore.Load(force);
    ReferenceDataStore.Load(force);

    stages = new Dictionary<string,Stage>();

    AddStagesFromList(ReferenceDataStore.RefData.Stages);

    loaded = true;
  }

  public static bool Exists(string reference){
    // A null reference counts as absent, because Dictionary rejects null keys.
    return reference != null && stages.ContainsKey(reference);
  }

  public static Stage Get(string reference){
    if (reference == null) { return null; }

    Stage value;
    stages.TryGetValue(reference, out value);
    return value;
  }

  public static IEnumerable<string> AllReferences() {
    return new List<string>(stages.Keys);
  }

  public static Stage FirstPowerupEnabledStage(){
    Stage[] allStages = All();

    foreach (var curStage in allStages) {
      if (curStage.EnablePowerUps) {
        return curStage;
      }
    }

    return null;
  }

  public static Stage FirstCollectibleDroppingStage(){
    Stage[] allStages = All();

    foreach (var stage in allStages) {
      if (stage.DropsCollectibles) { return stage; }
    }

    return null;
  }

  public static bool EligibleForPowerupRespin(Stage stage) {
    var allStages = All();
    // Returns false only for the lowest-level stage; a stage not in All() gives index -1 and so
    // counts as eligible.
    return !(System.Array.IndexOf(allStages, stage) == 0);
  }

  public static Stage FirstNonSpecialStage(){
    return AllNonSpecial()[0];
  }

  public static Stage FirstShufflerEnabledStage(){
    foreach (var stage in All()) {
      if (stage.ShufflerEnabled) {
        return stage;
      }
    }

    return null;
  }

  public static Stage LastUnlockedStage(int level, bool includeSpecial = false){
    Stage[] allStages = All();
    // Expects at least one visible stage. The first stage seeds the result, so a level below every
    // requirement still returns it, even if it is special.
    Stage last = allStages[0];
    foreach (var stage in allStages) {
      if (!includeSpecial && stage.Special) { continue; }

      if (stage.LevelRequirement > level) {
        // Example: with requirements 1, 5 and 10 and level 7, the stage at 5 is returned.
        return last;
      }
      last = stage;
    }

    return last;
  }

  /// <summary>
  /// With requirements 1, 5 and 10 and level 7, prev trails last by one step. After stage 5, prev
  /// is stage 1, so reaching stage 10 returns stage 1.
  /// </summary>
  public static Stage SecondLastUnlockedStage(int level){
    Stage[] allStages = All();

    var last = allStages[0];
    var prev = last;

    foreach (var stage in allStages) {
      if (stage.Special) { continue; }

      if (stage.LevelRequirement > level) {
        return prev;
      }
      prev = last;
      last = stage;
    }

    return prev;
  }

  public static Stage NonSpecialStageWithLevelRequirement(int level){
    Stage[] allStages = AllNonSpecial();

    for (int i = 0; i < allStages.Length; i++) {
      if (allStages[i].LevelRequirement == level) {
        return allStages[i];
      }
    }

    return null;
  }

  public static Stage NextStageForPlayerLevel(int level, bool includeSpecial = false){
    Stage[] allStages = All();

    foreach (var stage in allStages) {
      if (!includeSpecial && stage.Special) { continue; }

      if (stage.LevelRequirement > level) {
        return stage;
      }
    }

    return null;
  }

  public static long HardToSoftCurrencyConversion(long hardCurrencyAmount, int level){
    // Example: 10 hard currency with multiplier 2 and factor 100 gives 2000; the long cast drops
    // any fraction.
    return (long)(hardCurrencyAmount * LastUnlockedStage(level).RewardMultiplier * SettingsStore.GetFloat("hard_to_soft_conversion_factor"));
  }

  public static List<string> UnlockedStageReferences(int level){
    Stage[] allStages = All();

    var stages = new List<string>();

    foreach(var stage in allStages) {
      // Special stages count here too. The break relies on the ascending sort and stops at the
      // first stage above the level.
      if (level >= stage.LevelRequirement) {
        stages.Add(stage.Reference);
      } else {
        break;
      }
    }

    return stages;
  }

  public static Stage[] AllNonSpecial(){
    return new List<Stage>(All()).Filter(stg => !stg.Special).ToArray();
  }

  public static Stage[] All(){
    var allStages = new List<Stage>();
    foreach (Stage stage in stages.Values)
    {
      if (stage.Disabled || !stage.Visible){
        continue;
      }

      allStages.Add(stage);
    }

    // List.Sort is not stable, so stages with equal requirements have no fixed order.
    allStages.Sort(delegate(Stage stage1, Stage stage2) {
      return stage1.LevelRequirement.CompareTo(stage2.LevelRequirement);
    });

    return allStages.ToArray();
  }

  public static void AddStage(Stage stage){
    stages.Add(stage.Reference, stage);
  }

  public static void RemoveStage(string reference){
    stages.Remove(reference);
  }

  static void AddStagesFromList(Stage[] allStages){
    stages.Clear();
    foreach (var stage in allStages) {
      // Add throws on a duplicate Reference.
      stages.Add(stage.Reference, stage);
    }
  }
}
