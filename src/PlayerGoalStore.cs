/*
 * Keeps the player's goal rows in memory and sorts the active ones into a daily group and a weekly
 * group, each capped at its AmountPerInterval. Load must run first. It loads the stores the goals
 * depend on and reads every PlayerGoal row into goalsByIndex. It resets any active goal that has
 * no group or no free slot. Load, Replace, Write and UpdateGoals (while the feature is on) end by
 * raising OnUpdate. Progress requirements for some goal types are scaled from the daily stage.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Model;

public static class PlayerGoalStore
{
  private const int JD_GOAL_ROUNDING_INTERVAL = 1000;

  /// <summary>
  /// Every row read by Load, keyed by goal Number, including goals that are in neither group.
  /// </summary>
  private static Dictionary<int, PlayerGoal> goalsByIndex;
  private static bool loaded;

  public static event Action OnUpdate;

  public static DailyGoalGroup DailyGoals { get; private set; }

  public static WeeklyGoalGroup WeeklyGoals { get; private set; }

  public static List<PlayerGoal> AllGoals
  {
    get
    {
      return new List<PlayerGoal>(goalsByIndex.Values);
    }
  }

  public static bool HasUnseenProgress
  {
    get
    {
      return WeeklyGoals.HasUnseenProgress || DailyGoals.HasUnseenProgress;
    }
  }

  public static bool HasUnclaimedGoal
  {
    get
    {
      return DailyGoals.HasUnclaimedGoal || WeeklyGoals.HasUnclaimedGoal;
    }
  }

  public static int NumberOfUnclaimedCompletedGoals
  {
    get
    {
      return DailyGoals.Goals.Filter((PlayerGoal goal) => goal.ProgressCompleted && !goal.RewardClaimed).Count +
        WeeklyGoals.Goals.Filter((PlayerGoal goal) => goal.ProgressCompleted && !goal.RewardClaimed).Count;
    }
  }

  public static void Unload()
  {
    loaded = false;
    // Also drops every OnUpdate subscriber, unlike the other stores' Unload.
    OnUpdate.UnsubscribeAll();
  }

  public static void Load(bool force = false)
  {
    if (loaded && !force)
    {
      return;
    }

    // StageStore and StageStatsStore must be loaded before the loop, because
    // GetProgressRequirement reads them.
    Database.Load();
    GoalStore.Load(force);
    SettingsStore.Load(force);
    UserDataStore.Load(force);
    StageStore.Load(force);
    StageStatsStore.Load(force);

    goalsByIndex = new Dictionary<int, PlayerGoal>();
    DailyGoals = new DailyGoalGroup();
    WeeklyGoals = new WeeklyGoalGroup();
    var activeGoalReferences = new HashSet<string>(GoalStore.AllReferences());

    using (var reader = Database.ReadTable<PlayerGoal>())
    {
      while (reader.Read())
      {
        var goal = Database.ReadRow<PlayerGoal>(reader);
        // Indexed before the activity check, so retired goals stay reachable through GetByIndex;
        // Dictionary.Add throws if two rows share a Number.
        goalsByIndex.Add(goal.Number, goal);
        if (!activeGoalReferences.Contains(goal.Reference))
        {
          continue;
        }

        // Rows with no positive requirement get one computed from the template goal.
        if (goal.ProgressRequirement <= 0)
        {
          goal.SetProgressRequirement(GetProgressRequirement(goal.Goal));
        }

        GoalGroup group = GroupWithInterval(goal.Goal.Interval);
        if (group != null && group.Goals.Count < group.AmountPerInterval)
        {
          group.Goals.Add(goal);
        }
        else
        {
          // Goals beyond the group's capacity, or with an interval other than daily or weekly, are
          // reset instead of shown; e.g. with AmountPerInterval 3, the fourth daily row read is
          // reset.
          goal.SetNewGoal(string.Empty);
        }
      }
    }

    loaded = true;
    UpdateSubscribers();
  }

  public static void Replace(IEnumerable<PlayerGoal> newGoals)
  {
    using (var transaction = new Transaction())
    {
      // Rewrites the table only; goalsByIndex and the groups keep their old contents until Load
      // runs with force.
      Database.DeleteAll<PlayerGoal>();
      foreach (var goal in newGoals)
      {
        Database.Save(goal);
      }
      transaction.Commit();
    }

    UpdateSubscribers();
  }

  public static PlayerGoal GetByIndex(int index)
  {
    PlayerGoal goal;
    if (goalsByIndex.TryGetValue(index, out goal))
    {
      return goal;
    }

    // Unknown indexes get a new goal cached in memory; nothing here saves it to the database.
    goal = new PlayerGoal(index);
    goalsByIndex.Add(index, goal);

    return goal;
  }

  public static bool UpdateGoals(User user)
  {
    if (Feature.Disabled("daily_goals"))
    {
      DailyGoals.Goals.Clear();
      WeeklyGoals.Goals.Clear();
      return false;
    }

    bool anyUpdated = false;
    // Update is called before the ||, so the weekly group is updated even when the daily group
    // already changed something.
    anyUpdated = DailyGoals.Update(user) || anyUpdated;
    anyUpdated = WeeklyGoals.Update(user) || anyUpdated;

    UpdateSubscribers();
    return anyUpdated;
  }

  public static GoalGroup GroupWithInterval(GoalInterval interval)
  {
    switch (interval)
    {
      case GoalInterval.Daily:
        return DailyGoals;
      case GoalInterval.Weekly:
        return WeeklyGoals;
    }

    return null;
  }

  public static bool RewardClaimable(PlayerGoal goal)
  {
    return !GroupWithInterval(goal.Goal.Interval).AreExpired && goal.ProgressCompleted && !goal.RewardClaimed;
  }

  public static int GetProgressRequirement(Goal goal)
  {
    switch (goal.Type)
    {
      case "win_jd":
        Stage stage = StageStore.Get(DailyGoals.StageReference);
        StageStats stats = StageStatsStore.Get(DailyGoals.StageReference);

        // The product is truncated to int, rounded, then raised to at least 1000, so a product of
        // 300 still yields a requirement of at least 1000. Both cases use the daily stage, even
        // for weekly goals.
        float requirement = goal.ProgressRequirement * stats.WinRate * stats.AverageScore * stage.RewardMultiplier;
        return Math.Max(((int)requirement).RoundTo(JD_GOAL_ROUNDING_INTERVAL), JD_GOAL_ROUNDING_INTERVAL); // round to nearest thousand
      case "collect_gems":
        // Scales by the daily stage's collectible count; e.g. a template of 3 on a stage with 20
        // collectibles needs 60.
        return goal.ProgressRequirement * StageStore.Get(DailyGoals.StageReference).CollectibleQuantity;
      default:
        return goal.ProgressRequirement;
    }
  }

  public static void Write(PlayerGoal goal)
  {
    goal.SetGuid();
    goal.Status = SyncStatus.Updated;
    Database.Save(goal);

    UpdateSubscribers();
  }

  private static void UpdateSubscribers()
  {
    OnUpdate.SafeInvoke();
  }
}
