/*
 * Keeps the player's achievement records from the database in a list plus a reference index,
 * dropping any whose reference AchievementStore does not know. Lookups create missing records in
 * memory on demand, while Add(string) and Write persist them and notify OnUpdate subscribers.
 * Replace rewrites only the table, so memory reflects it only after Load runs with force, since
 * the loaded flag stays set.
 */
using System.Collections.Generic;

using Model;

public static class PlayerAchievementStore
{
    static List<PlayerAchievement> achievements;
    static Dictionary<string, PlayerAchievement> achievementsByReference;

    static bool loaded;

    /// <summary>
    /// Raised after Load, Write and Replace; RemoveAll and the MarkAll methods do not raise it
    /// here.
    /// </summary>
    public static event System.Action OnUpdate;

    public static List<PlayerAchievement> Completed
    {
          get
          {
               List<PlayerAchievement> result = new List<PlayerAchievement>();
               foreach (PlayerAchievement achievement in achievements)
               {
                    if (achievement.Completed)
                         result.Add(achievement);
               }
               return result;
          }
    }

    public static List<PlayerAchievement> Incompletes
    {
        get
        {
            List<PlayerAchievement> result = new List<PlayerAchievement>();
            foreach (PlayerAchievement achievement in achievements)
            {
                if (!achievement.Completed)
                    result.Add(achievement);
            }
            return result;
        }
    }

    public static List<PlayerAchievement> AllAchievements { get { return achievements; } }

    /// <summary>
    /// Walks visible achievements, skipping those that need goals while the daily_goals feature is
    /// off, and keeps unclaimed records in claimable-first order. Get creates an in-memory record
    /// for any visible achievement the player has none for, without writing it.
    /// </summary>
    public static List<PlayerAchievement> SortedPlayerAchievements
    {
        get 
        {
            List<PlayerAchievement> claimables = new List<PlayerAchievement>();

            foreach (Achievement achievement in AchievementStore.Visible()) 
            {
                if (Feature.Disabled("daily_goals") && achievement.RequiresGoals) 
                    continue;

                PlayerAchievement playerAchievement = Get(achievement.Reference);

                if (!playerAchievement.Claimed)
                    claimables.Add(playerAchievement);
            }
            SortPlayerAchievements(claimables);
            return claimables;
        }

    }

    public static void Unload()
    {
        loaded = false;
    }

    public static void Load(bool force = false)
    {
        if (loaded && !force)
            return;

        // AchievementStore loads first because the filter below asks it whether each stored
        // reference still exists; rows it rejects stay in the table but are not kept in memory.
        Database.Load();
        AchievementStore.Load(force);

        achievementsByReference = new Dictionary<string, PlayerAchievement>();
        achievements = new List<PlayerAchievement>();
        using (Mono.Data.Sqlite.SqliteDataReader reader = Database.ReadTable<PlayerAchievement>())
        {
            while (reader.Read())
            {
                PlayerAchievement achievement = Database.ReadRow<PlayerAchievement>(reader);

                if (AchievementStore.Get(achievement.Reference) != null)
                    Add(achievement);
            }
        }
        loaded = true;

        UpdateSubscribers();
    }

    /// <summary>
    /// The list always grows, but the index keeps the first record per reference, so a repeated
    /// reference shows twice in list-based views while lookups return the first one.
    /// </summary>
    public static void Add(PlayerAchievement achievement)
    {
        achievements.Add(achievement);
        if (!achievementsByReference.ContainsKey(achievement.Reference))
            achievementsByReference.Add(achievement.Reference, achievement);
    }

    public static void MarkAllComplete()
    {
        foreach(PlayerAchievement achievement in achievements)
        {
            achievement.MarkComplete();
        }
    }

    public static void MarkAllIncomplete()
    {
        foreach(PlayerAchievement achievement in achievements)
        {
            achievement.MarkIncomplete();
        }
    }

    /// <summary>
    /// False for an unknown achievement or a missing record; unlike Get, it never creates a record.
    /// </summary>
    public static bool HasCompleted(string achievementReference)
    {
        if (AchievementStore.Get(achievementReference) == null)
            return false;

        PlayerAchievement achievement;
        achievementsByReference.TryGetValue(achievementReference, out achievement);

        return achievement != null && achievement.Completed;
    }

    /// <summary>
    /// Unknown references give null; a known one with no record gets a new incomplete record added
    /// to memory only.
    /// </summary>
    public static PlayerAchievement Get(string reference)
    {
        if (AchievementStore.Get(reference) == null)
            return null;

        PlayerAchievement achievement;
        achievementsByReference.TryGetValue(reference, out achievement);

        if (achievement == null)
        {
            achievement = new PlayerAchievement(reference, false);
            Add(achievement);
        }

        return achievement;
    }

    /// <summary>
    /// An existing record just has its completion set; only a new record is indexed, listed and
    /// passed to Write, which saves it and notifies subscribers.
    /// </summary>
    public static void Add(string achievementReference, bool completed = false)
    {
        if (AchievementStore.Get(achievementReference) == null)
            return;

        if (achievementsByReference.ContainsKey(achievementReference))
        {
            PlayerAchievement achievement = Get(achievementReference);
            achievement.SetComplete(completed);
        }
        else
        {
            PlayerAchievement achievement = new PlayerAchievement(achievementReference, completed);
            achievementsByReference.Add(achievementReference, achievement);
            achievements.Add(achievement);
            Write(achievement);
        }
    }

    public static void Write(PlayerAchievement achievement)
    {
        achievement.SetGuid();
        achievement.Status = SyncStatus.Updated;
        Database.Save(achievement);
        UpdateSubscribers();
    }

    /// <summary>
    /// Clears memory and the table together but raises no OnUpdate.
    /// </summary>
    public static void RemoveAll()
    {
        achievementsByReference = new Dictionary<string, PlayerAchievement>();
        achievements = new List<PlayerAchievement>();
        Database.DeleteAll<PlayerAchievement>();
    }

    /// <summary>
    /// Runs the delete and every save inside one Transaction, committing after the last save; the
    /// in-memory list and index are left as they were.
    /// </summary>
    public static void Replace(IEnumerable<PlayerAchievement> newAchievements)
    {
        using (Transaction transaction = new Transaction())
        {
            Database.DeleteAll<PlayerAchievement>();
            foreach (PlayerAchievement achievement in newAchievements)
                Database.Save(achievement);

            transaction.Commit();
        }
        UpdateSubscribers();
    }

    /// <summary>
    /// Orders claimable records first, then by ActionRequired ascending, then by ProgressRequired
    /// ascending; List.Sort is not stable, so records equal on all three keys may come out in any
    /// order.
    /// </summary>
    public static void SortPlayerAchievements(List<PlayerAchievement> achievementsToSort)
    {
        achievementsToSort.Sort((achievementOne, achievementTwo) =>
        {
            // Comparing the second record against the first reverses bool order, so Claimable
            // true, which compares above false, sorts first.
            int result = achievementTwo.Claimable.CompareTo(achievementOne.Claimable);
            if (result == 0) result = achievementOne.Achievement.ActionRequired.CompareTo(achievementTwo.Achievement.ActionRequired);
            if (result == 0) result = achievementOne.Achievement.ProgressRequired.CompareTo(achievementTwo.Achievement.ProgressRequired);
            return result;
        });
    }

    private static void UpdateSubscribers()
    {
        if (OnUpdate != null)
            OnUpdate();
    }
}
