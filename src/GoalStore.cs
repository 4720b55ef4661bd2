/*
 * Holds the reference data's goals by reference and picks new goals for a user. Candidates must be
 * enabled, match the requested interval, and belong to a stage whose level requirement the user
 * meets.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;

public static class GoalStore
{
  private static Dictionary<string, Goal> goals;
  private static bool loaded;

  public static void Unload()
  {
    loaded = false;
  }

  public static void Load(bool force = false)
  {
    if (loaded && !force)
    {
      return;
    }

    ReferenceDataStore.Load(force);
    goals = new Dictionary<string, Goal>();
    foreach (Goal goal in ReferenceDataStore.RefData.Goals)
    {
      // Load uses Dictionary.Add, which throws on a duplicate reference, while the public Add
      // overwrites.
      goals.Add(goal.Reference, goal);
    }
    loaded = true;
  }

  public static List<Goal> NewGoalsForUser(User user, GoalInterval interval, int quantity)
  {
    var allGoalsForUser = GetAllGoalsApplicableToUser(user, interval);
    return allGoalsForUser.Pick(quantity);
  }

  public static Goal Get(string reference)
  {
    return goals.ContainsKey(reference) ? goals[reference] : null;
  }

  public static List<Goal> All()
  {
    return new List<Goal>(goals.Values);
  }

  public static IEnumerable<string> AllReferences()
  {
    return new List<string>(goals.Keys);
  }

  public static void Add(Goal goal)
  {
    goals[goal.Reference] = goal;
  }

  public static void MakeEmpty()
  {
    goals = new Dictionary<string, Goal>();
  }

  private static List<Goal> GetAllGoalsApplicableToUser(User user, GoalInterval interval)
  {
    // Each goal's StageRequirement is looked up through StageStore and dereferenced, so a goal
    // whose stage lookup returns null throws here.
    return All().FindAll(goal =>
      !goal.Disabled &&
      goal.Interval == interval &&
      user.Level >= StageStore.Get(goal.StageRequirement).LevelRequirement
    );
  }
}
