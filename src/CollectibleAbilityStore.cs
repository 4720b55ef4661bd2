/*
 * Indexes collectible abilities from the shared reference data two ways, by collectible reference
 * and by reference paired with ability type, and answers lookups against those indexes. Load
 * rebuilds both dictionaries from scratch, so a forced reload replaces rather than appends. Unload
 * only clears the flag and leaves the old indexes readable until the next Load. Lookups read the
 * dictionaries directly, so calling them before the first Load throws a NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Model;

public static class CollectibleAbilityStore
{
  /// <summary>
  /// Each list keeps abilities in the order they were added, and the reference-and-type index below
  /// holds the same ability objects.
  /// </summary>
  static Dictionary<string, List<CollectibleAbility>> abilitiesByCollectible;
  static Dictionary<KeyValuePair<string, AbilityType>, List<CollectibleAbility>> abilitiesByCollectibleAndType;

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
    AddFromList(ReferenceDataStore.RefData.CollectibleAbilities);
    loaded = true;
  }

  public static List<CollectibleAbility> AbilitiesFor(string reference, int level)
  {
    List<CollectibleAbility> allAbilities;
    // An unknown reference yields an empty list.
    if (!abilitiesByCollectible.TryGetValue(reference, out allAbilities))
    {
      return new List<CollectibleAbility>();
    }
    var relevantAbilities = new List<CollectibleAbility>();
    foreach (var ability in allAbilities)
    {
      // Levels is read one-based, so level 3 checks Levels[2], and an ability is kept when its
      // value there is positive. Level must be at least 1 and no more than the array length, or
      // the indexing throws.
      if (ability.Levels[level - 1] > 0)
      {
        relevantAbilities.Add(ability);
      }
    }
    return relevantAbilities;
  }

  public static List<CollectibleAbility> AbilitiesFor(string reference)
  {
    List<CollectibleAbility> abilities;
    // Returns the stored list itself, so a caller that modifies it changes the index. An unknown
    // reference gives null.
    abilitiesByCollectible.TryGetValue(reference, out abilities);
    return abilities;
  }

  public static List<CollectibleAbility> AbilitiesFor(string reference, AbilityType abilityType)
  {
    List<CollectibleAbility> abilities;
    KeyValuePair<string, AbilityType> key = new KeyValuePair<string, AbilityType>(reference, abilityType);
    abilitiesByCollectibleAndType.TryGetValue(key, out abilities);
    // Unlike AbilitiesFor(reference), an unknown key yields a fresh empty list.
    return abilities != null ? abilities : new List<CollectibleAbility>();
  }

  public static CollectibleAbility AbilityFor(string reference, AbilityType abilityType, string abilityValue)
  {
    var abilities = AbilitiesFor(reference, abilityType);
    if (abilities == null)
    {
      return null;
    }

    foreach (CollectibleAbility ability in abilities)
    {
      if (ability.AbilityValue == abilityValue)
      {
        return ability;
      }
    }
    return null;
  }

  /// <summary>
  /// Appends to both indexes with no duplicate check, so adding the same ability twice lists it
  /// twice in each.
  /// </summary>
  public static void Add(CollectibleAbility ability)
  {
    if (!abilitiesByCollectible.ContainsKey(ability.CollectibleReference))
    {
      abilitiesByCollectible[ability.CollectibleReference] = new List<CollectibleAbility>();
    }
    abilitiesByCollectible[ability.CollectibleReference].Add(ability);

    KeyValuePair<string, AbilityType> key = new KeyValuePair<string, AbilityType>(ability.CollectibleReference, ability.Type);
    if (!abilitiesByCollectibleAndType.ContainsKey(key))
    {
      abilitiesByCollectibleAndType[key] = new List<CollectibleAbility>();
    }
    abilitiesByCollectibleAndType[key].Add(ability);
  }

  static void AddFromList(CollectibleAbility[] abilities)
  {
    // New dictionaries make a forced reload replace the previous contents instead of appending to
    // them.
    abilitiesByCollectible = new Dictionary<string, List<CollectibleAbility>>();
    abilitiesByCollectibleAndType = new Dictionary<KeyValuePair<string, AbilityType>, List<CollectibleAbility>>();
    foreach (CollectibleAbility ability in abilities)
    {
      Add(ability);
    }
  }
}
