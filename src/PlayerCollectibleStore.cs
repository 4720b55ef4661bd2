/*
 * Tracks the player's collectibles per subject reference and per level, keeping a flat list
 * alongside a per-subject array whose slot at level minus 1 holds that level's entry. Load fills
 * both from the database, keeping only known subjects and levels 1 to max_collectible_level, and
 * Get fills gaps in memory with zero-quantity entries. Tier methods value every level in tier-1
 * units and combine those values to decide whether every subject can reach the next tier.
 */
using System;
using System.Collections.Generic;

using Model;

public static class PlayerCollectibleStore
{
    static List<PlayerCollectible> collectibles;
    static Dictionary<string, PlayerCollectible[]> collectiblesByReference;

    static bool loaded;

    /// <summary>
    /// Uses the dictionary as a set, so a subject counts once however many of its levels can be
    /// upgraded; Upgradeable lists each upgradeable level entry instead.
    /// </summary>
    public static int NumberOfSubjectsUpgradeable
    {
        get
        {
            Dictionary<string, bool> upgradeableSubjects = new Dictionary<string, bool>();
            foreach (PlayerCollectible collectible in collectibles)
            {
                if (collectible.CanBeUpgraded)
                {
                    upgradeableSubjects[collectible.Reference] = true;
                }
            }
            return upgradeableSubjects.Count;
        }
    }

    public static List<PlayerCollectible> Upgradeable
    {
        get
        {
            List<PlayerCollectible> result = new List<PlayerCollectible>();
            foreach (PlayerCollectible collectible in collectibles)
            {
                if (collectible.CanBeUpgraded)
                {
                    result.Add(collectible);
                }
            }
            return result;
        }
    }

    public static bool CanUpgradeCollectibles
    {
        get
        {
            foreach (PlayerCollectible collectible in AllCollectibles)
            {
                if (collectible.CanBeUpgraded)
                    return true;
            }
            return false;
        }
    }

    public static bool HasAtLeastOneCollectible
    {
        get
        {
            foreach (PlayerCollectible collectible in collectibles)
            {
                if (collectible.Quantity > 0) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The lowest of every subject's highest held tier: subjects at tiers 3, 2 and 0 give 0. With
    /// no subjects at all, the result stays Int32.MaxValue.
    /// </summary>
    public static int HighestCompleteTier
    {
        get
        {
            int result = Int32.MaxValue;
            foreach (string subject in CollectibleStore.AllReferences())
            {
                int highestTierForSubject = HighestTierForReference(subject); 
                result = Math.Min(result, highestTierForSubject);
            }
            return result;
        }
    }

    public static int MaxLevel { get { return SettingsStore.GetInt("max_collectible_level"); } }

    public static List<PlayerCollectible> AllCollectibles { get { return collectibles; } }

    public static void Unload()
    {
        loaded = false;
    }

    /// <summary>
    /// CollectibleStore supplies the valid references and SettingsStore supplies the max level, so
    /// both load before any rows are read.
    /// </summary>
    public static void Load(bool force = false)
    {
        if (loaded && !force)
            return;

        Database.Load();
        CollectibleStore.Load(force);
        SettingsStore.Load(force);
        UserDataStore.Load(force);

        collectiblesByReference = new Dictionary<string, PlayerCollectible[]>();
        collectibles = new List<PlayerCollectible>();
        int maxLevel = MaxLevel;
        HashSet<string> validCollectibleReferences = new HashSet<string>(CollectibleStore.AllReferences());
        using (Mono.Data.Sqlite.SqliteDataReader reader = Database.ReadTable<PlayerCollectible>())
        {
            while (reader.Read())
            {
                PlayerCollectible collectible = Database.ReadRow<PlayerCollectible>(reader);

                if (!validCollectibleReferences.Contains(collectible.Reference)) continue;
                if (collectible.Level < 1 || collectible.Level > maxLevel) continue;
                collectibles.Add(collectible);

                if (!collectiblesByReference.ContainsKey(collectible.Reference))
                {
                    // Array length is max_collectible_level read at load, so a row with level
                    // above it or below 1 is skipped above.
                    PlayerCollectible[] collectiblesForReference = new PlayerCollectible[maxLevel];
                    collectiblesByReference.Add(collectible.Reference, collectiblesForReference);
                }
                // Two rows with the same reference and level both enter the list, while the array
                // keeps the later one.
                collectiblesByReference[collectible.Reference][collectible.Level - 1] = collectible;
            }
        }
        loaded = true;
    }

    public static void Replace(IEnumerable<PlayerCollectible> playerCollectibles)
    {
        using (Transaction transaction = new Transaction())
        {
            Database.DeleteAll<PlayerCollectible>();
            foreach (PlayerCollectible collectible in playerCollectibles)
                Database.Save(collectible);

            transaction.Commit();
        }
    }

    public static bool CanUpgradeTier(int tier)
    {
        foreach (PlayerCollectible collectible in AllCollectibles)
        {
            if (collectible.Level == tier && collectible.CanBeUpgraded)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Every subject must hold, beyond the value of the common tier, at least the gap to the next
    /// tier, or the result is false; at MaxLevel there is no next tier.
    /// </summary>
    public static bool CanCompleteNextTier()
    {
        int tier = HighestCompleteTier;
        long requiredForTier= RequiredForTier(tier);
        if (tier == MaxLevel) return false;

        foreach (string part in CollectibleStore.AllReferences())
        {
            long surplus = SurplusFromTier(part, tier);
            if (surplus < requiredForTier) return false;
        }

        return true;
    }

    /// <summary>
    /// Scans from the top slot down and returns the highest level with quantity above 0, or 0 when
    /// the subject has no array or holds nothing.
    /// </summary>
    public static int HighestTierForReference(string subject)
    {
        if (!collectiblesByReference.ContainsKey(subject))
            return 0;

        PlayerCollectible[] collectibles = collectiblesByReference[subject];
        for (int i = collectibles.Length - 1; i >= 0; i--)
        {
            if (collectibles[i] != null && collectibles[i].Quantity > 0)
                return i + 1;
        }

        return 0;
    }

    /// <summary>
    /// A level below 1 is worth 0; otherwise collectibles_for_upgrade and level minus 1 are passed
    /// to Gilbert.Pow.
    /// </summary>
    public static long Tier1ValueAtTier(int level)
    {
        if (level < 1)
            return 0;
        
        return Gilbert.Pow(SettingsStore.GetInt("collectibles_for_upgrade"), level - 1);
    }

    /// <summary>
    /// Sums quantity times tier-1 value over levels 1 up to the subject's highest held tier, then
    /// subtracts the value of the given level. With tier values 1 and 3, holding 2 at tier 1 and 1
    /// at tier 2 gives 2 + 3 = 5, so the surplus from tier 2 is 5 - 3 = 2.
    /// </summary>
    public static long SurplusFromTier(string subject, int level)
    {
        int maxSubjectTier = HighestTierForReference(subject);
        long result = 0;
        for (int i = 1; i <= maxSubjectTier; i++)
        {
            // Get adds zero-quantity entries to the list for empty levels, so this read can grow
            // the list.
            PlayerCollectible collectible = Get(subject, i);
            if (collectible == null) continue;
            
            result += collectible.Quantity * Tier1ValueAtTier(i);
        }

        return result - Tier1ValueAtTier(level);
    }

    /// <summary>
    /// The gap in tier-1 value from this level to the next: with tier values 3 and 9 at levels 2
    /// and 3, RequiredForTier(2) is 6. At MaxLevel it is 0.
    /// </summary>
    public static long RequiredForTier(int level)
    {
        return level == MaxLevel ? 0 : Tier1ValueAtTier(level + 1) - Tier1ValueAtTier(level);
    }

    public static int HighestTierWithCollectibles()
    {
        int result = 0;
        foreach (PlayerCollectible collectible in AllCollectibles)
        {
            if (collectible.Quantity > 0 && collectible.Level > result)
                result = collectible.Level;
        }
        return result;
    }

    public static int HighestTierForCollectible(Model.Collectible collectible)
    {
        return HighestTierForReference(collectible.Reference);
    }

    /// <summary>
    /// Consumes each entry's full quantity, sets currency_pot_last_collectible_tier to 0, and only
    /// then unloads and reloads CurrencyPotStore.
    /// </summary>
    public static void ConsumeAll()
    {
        foreach (var col in collectibles)
        {
            col.Consume(col.Quantity);
        }
        UserDataStore.Set("currency_pot_last_collectible_tier", 0);

        CurrencyPotStore.Unload();
        CurrencyPotStore.Load();
    }

    /// <summary>
    /// Returns the first entry in list order at the highest held level, or null when nothing is
    /// held.
    /// </summary>
    public static PlayerCollectible AnyCollectibleAtHighestTier()
    {
        int highestLevel = HighestTierWithCollectibles();
        foreach (var col in collectibles)
        {
            if (col.Level == highestLevel && col.Quantity > 0)
                return col;
        }
        return null;
    }

    /// <summary>
    /// Unknown subjects give null, and a known subject with no array gets one sized from the
    /// current MaxLevel. Levels outside 1 to the array length give null, and an empty slot is
    /// filled with a new zero-quantity entry that is added to the list but not written to the
    /// database.
    /// </summary>
    public static PlayerCollectible Get(string reference, int level)
    {
        if (CollectibleStore.Get(reference) == null)
            return null;

        PlayerCollectible[] colsForReference;
        collectiblesByReference.TryGetValue(reference, out colsForReference);

        if (colsForReference == null)
        {
            colsForReference = new PlayerCollectible[MaxLevel];
            collectiblesByReference.Add(reference, colsForReference);
        }

        if (level <= 0 || level > colsForReference.Length)
            return null;

        if (colsForReference[level - 1] == null)
        {
            PlayerCollectible newCollectible = new PlayerCollectible(reference, level, 0);
            colsForReference[level - 1] = newCollectible;
            collectibles.Add(newCollectible);
        }

        return colsForReference[level - 1];
    }

    /// <summary>
    /// Upgrades level by level from 1 upward, and within each level every subject in
    /// CollectibleStore order, adding one result per subject per level.
    /// </summary>
    public static List<PlayerCollectible.CollectibleUpgradeResult> UpgradeAll()
    {
        int maxLevel = MaxLevel;
        List<PlayerCollectible.CollectibleUpgradeResult> result = new List<PlayerCollectible.CollectibleUpgradeResult>();

        for (int i = 1; i <= maxLevel; i++)
        {
            foreach (string reference in CollectibleStore.AllReferences())
            {
                result.Add(Get(reference, i).Upgrade());
            }
        }
        return result;
    }

    public static PlayerCollectible.CollectibleUpgradeResult Upgrade(int tier, string subjectReference)
    {
        return Get(subjectReference, tier).Upgrade();
    }

    public static void Write(PlayerCollectible collectible)
    {
        collectible.SetGuid();
        collectible.Status = SyncStatus.Updated;
        Database.Save(collectible);
    }

    /// <summary>
    /// Copies only the Guid from each incoming entry onto the matching in-memory entry, creating an
    /// empty one through Get where needed; unknown subjects and out-of-range levels are skipped.
    /// </summary>
    public static void Refresh(List<PlayerCollectible> playerCollectibles)
    {
        foreach (PlayerCollectible collectible in playerCollectibles)
        {
            PlayerCollectible existing = Get(collectible.Reference, collectible.Level);
            if (existing == null) continue;
            existing.Guid = collectible.Guid;
        }
    }
}
