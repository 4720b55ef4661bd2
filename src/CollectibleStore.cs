/*
 * Keeps the reference data's collectibles in a dictionary keyed by reference and hands out lookups
 * and copies of its keys and values. Load brings in the ability store and settings first, and a
 * forced load rebuilds the dictionary from scratch.
 */
using System.Collections.Generic;
using Model;

public static class CollectibleStore
{
  static Dictionary<string, Collectible> collectibles;

  static bool loaded;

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
    CollectibleAbilityStore.Load(force);
    SettingsStore.Load(force);

    collectibles = new Dictionary<string, Collectible>();
    foreach (var collecitble in ReferenceDataStore.RefData.Collectibles)
    {
      Add(collecitble);
    }
    loaded = true;
  }

  public static void Add(Collectible collectible)
  {
    // Indexer assignment means a later collectible with the same reference replaces the earlier
    // one instead of throwing.
    collectibles[collectible.Reference] = collectible;
  }

  public static IEnumerable<string> AllReferences()
  {
    return new List<string>(collectibles.Keys);
  }

  public static List<Collectible> AllCollectibles()
  {
    return new List<Collectible>(collectibles.Values);
  }

  public static Collectible Get(string subject)
  {
    Collectible collectible;
    collectibles.TryGetValue(subject, out collectible);
    return collectible;
  }
}
