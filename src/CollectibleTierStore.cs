/*
 * Builds a dictionary of collectible tiers keyed by SetLevel from the reference data and serves
 * lookups and a copy of all tiers.
 */
using System.Collections.Generic;
using Model;

public static class CollectibleTierStore
{
  static bool loaded;
  static Dictionary<int, CollectibleTier> tiers;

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
    tiers = new Dictionary<int, CollectibleTier>();
    foreach (CollectibleTier t in ReferenceDataStore.RefData.CollectibleTiers)
    {
      // Dictionary.Add throws if two tiers share a SetLevel.
      tiers.Add(t.SetLevel, t);
    }
    loaded = true;
  }

  public static List<CollectibleTier> All()
  {
    return new List<CollectibleTier>(tiers.Values);
  }

  public static CollectibleTier Get(int level)
  {
    CollectibleTier tier;
    // An unknown level gives null.
    tiers.TryGetValue(level, out tier);
    return tier;
  }
}
