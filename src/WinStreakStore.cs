/*
 * Reads win-streak tiers from reference data, mapping each win count to a saver cost and tracking
 * the tier with the most wins. Streak rewards come from RewardStore under "win_streak_" plus the
 * streak number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;

public static class WinStreakStore {
  const string WIN_STREAK_REWARD_PREFIX = "win_streak_";

  static Dictionary<int,int> tiers;
  static WinStreak highest;
  static bool loaded;

  public static int HighestStreak {
    get {
      return highest.Wins;
    }
  }

  public static void Unload() {
    loaded = false;
  }

  public static void Load(bool force = false) {
    if (loaded && !force) {
      return;
    }

    ReferenceDataStore.Load(force);

    StageStore.Load(force);

    tiers = new Dictionary<int,int>();
    // Needs at least one tier, and duplicate win counts make Add throw.
    highest = ReferenceDataStore.RefData.WinStreaks[0];
    foreach (var winStreak in ReferenceDataStore.RefData.WinStreaks) {
      tiers.Add(winStreak.Wins, winStreak.SaverCost);
      if (winStreak.Wins > highest.Wins) { highest = winStreak; }
    }

    loaded = true;
  }

  public static int SaverCostForTier(int streak) {
    // Streaks above the top tier use its cost: with a top tier of 10, a streak of 14 reads tier
    // 10. A count with no tier costs 0.
    streak = Math.Min(streak, highest.Wins);
    return !tiers.ContainsKey(streak) ? 0 : tiers[streak];
  }

  public static bool EligibleForWinStreak(Stage stage, User user) {
    return EligibleForWinStreak(stage, StageStore.LastUnlockedStage(user.Level));
  }

  public static bool EligibleForWinStreak(Stage stage, Stage lastUnlockedStage) {
    if (stage == null) { return false; }
    if (stage.Special) { return false; }

    var unlockStage = StageStore.Get(SettingsStore.GetString("win_streak_unlock_stage"));
    // A stage qualifies only if it is the player's last unlocked stage and is at or above the
    // unlock stage's level requirement.
    return stage.LevelRequirement >= unlockStage.LevelRequirement && stage == lastUnlockedStage;
  }

  public static Dictionary<int, List<Reward>> GetAllRewards() {
    var rewards = new Dictionary<int, List<Reward>>();
    for (int i = 1; i <= HighestStreak; i++) {
      var reward = RewardStore.Get(WIN_STREAK_REWARD_PREFIX + i);
      // Streak numbers without rewards are left out of the result.
      if (reward.Count > 0) { rewards.Add(i, reward); }
    }

    return rewards;
  }

  public static List<Reward> GetRewardForTier(int streak) {
    return RewardStore.Get(WIN_STREAK_REWARD_PREFIX + streak);
  }
}
