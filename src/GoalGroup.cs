using System;
using System.Collections.Generic;
using Model;

/// <summary>
/// The goals of one interval (daily or weekly): the player's goal slots from StartIndex on, and
/// when they expire. The expiration is kept in user data under ExpirationUserDataKey; when it has
/// passed, Update issues a new set of goals.
/// </summary>
public abstract class GoalGroup
{
  private readonly List<PlayerGoal> goals = new List<PlayerGoal>();

  protected GoalGroup()
  {
  }

  public abstract GoalInterval Interval { get; }

  public abstract int DurationInHours { get; }

  protected abstract string ExpirationUserDataKey { get; }

  protected abstract string GoalAmountSettingsKey { get; }

  /// <summary>
  /// Number of the group's first goal slot.
  /// </summary>
  protected abstract int StartIndex { get; }

  /// <summary>
  /// The group's current goals; PlayerGoalStore fills it on load.
  /// </summary>
  public List<PlayerGoal> Goals
  {
    get { return goals; }
  }

  public int AmountPerInterval
  {
    get { return SettingsStore.GetInt(GoalAmountSettingsKey); }
  }

  /// <summary>
  /// DateTime.MinValue until a first set of goals has been issued.
  /// </summary>
  public DateTime ExpirationTime
  {
    get
    {
      if (!UserDataStore.Exists(ExpirationUserDataKey))
      {
        return DateTime.MinValue;
      }
      return Gilbert.DateFromString(UserDataStore.GetString(ExpirationUserDataKey));
    }
    set
    {
      UserDataStore.Set(ExpirationUserDataKey, Gilbert.StringFromDate(value));
    }
  }

  public bool AreExpired
  {
    get { return SystemTime.Now >= ExpirationTime; }
  }

  /// <summary>
  /// Zero once expired.
  /// </summary>
  public TimeSpan TimeRemaining
  {
    get
    {
      TimeSpan remaining = ExpirationTime - SystemTime.Now;
      return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
    }
  }

  public bool HasUnseenProgress
  {
    get { return goals.Exists(goal => goal.Progress != goal.ProgressLastSeen); }
  }

  public bool HasUnclaimedGoal
  {
    get { return goals.Exists(goal => goal.ProgressCompleted && !goal.RewardClaimed); }
  }

  /// <summary>
  /// When the group has expired, fills its slots with new goals the user qualifies for and starts
  /// a new period of DurationInHours from now; returns true then. Slots left without a goal are
  /// emptied. Returns false while the current goals still run.
  /// </summary>
  public virtual bool Update(User user)
  {
    if (!AreExpired)
    {
      return false;
    }

    int amount = AmountPerInterval;
    List<Goal> newGoals = GoalStore.NewGoalsForUser(user, Interval, amount);

    goals.Clear();
    for (int i = 0; i < amount; i++)
    {
      PlayerGoal slot = PlayerGoalStore.GetByIndex(StartIndex + i);
      if (i < newGoals.Count)
      {
        slot.SetNewGoal(newGoals[i].Reference);
        goals.Add(slot);
      }
      else
      {
        slot.SetNewGoal(string.Empty);
      }
    }

    ExpirationTime = SystemTime.Now.AddHours(DurationInHours);
    return true;
  }
}
