using System.Collections.Generic;
using Model;

/// <summary>
/// Reference achievements indexed by reference. Load must run before any lookup, since the
/// dictionary starts null. Per-player progress lives in PlayerAchievementStore.
/// </summary>
public static class AchievementStore
{
  private static Dictionary<string, Achievement> achievements;
  private static List<Achievement> ordered;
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

    achievements = new Dictionary<string, Achievement>();
    ordered = new List<Achievement>();
    if (ReferenceDataStore.RefData.Achievements != null)
    {
      foreach (Achievement achievement in ReferenceDataStore.RefData.Achievements)
      {
        // A later achievement with the same reference replaces the earlier one.
        if (achievements.ContainsKey(achievement.Reference))
        {
          ordered.Remove(achievements[achievement.Reference]);
        }
        achievements[achievement.Reference] = achievement;
        ordered.Add(achievement);
      }
    }
    loaded = true;
  }

  /// <summary>
  /// Returns null for an unknown reference.
  /// </summary>
  public static Achievement Get(string reference)
  {
    Achievement achievement;
    if (reference == null || achievements == null)
    {
      return null;
    }
    achievements.TryGetValue(reference, out achievement);
    return achievement;
  }

  /// <summary>
  /// Every achievement, in reference data order.
  /// </summary>
  public static IEnumerable<Achievement> AllAchievements()
  {
    return new List<Achievement>(ordered);
  }

  /// <summary>
  /// The achievements shown to the player.
  /// </summary>
  public static IEnumerable<Achievement> Visible()
  {
    return ordered.FindAll(achievement => achievement.Visible);
  }

  /// <summary>
  /// The hidden ones, which mark tutorial steps.
  /// </summary>
  public static IEnumerable<Achievement> Hidden()
  {
    return ordered.FindAll(achievement => !achievement.Visible);
  }

  public static IEnumerable<Achievement> GetByAction(string action)
  {
    return ordered.FindAll(achievement => achievement.ActionRequired == action);
  }

  public static IEnumerable<string> AllReferences()
  {
    return new List<string>(achievements.Keys);
  }

  /// <summary>
  /// Each distinct action once, in reference data order.
  /// </summary>
  public static IEnumerable<string> AllActions()
  {
    var actions = new List<string>();
    foreach (Achievement achievement in ordered)
    {
      if (achievement.ActionRequired != null && !actions.Contains(achievement.ActionRequired))
      {
        actions.Add(achievement.ActionRequired);
      }
    }
    return actions;
  }
}
