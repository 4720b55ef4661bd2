using System;
using System.Collections.Generic;
using Model;

/// <summary>
/// Static store of power-up bonuses grouped by power-up type, built from reference data.
/// </summary>
public static class PowerUpBonusStore
{
  private static Dictionary<PowerUpType, List<PowerUpBonus>> bonuses;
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
    PowerUpStore.Load(force);

    // Clear current bonuses since we're reloading
    bonuses = new Dictionary<PowerUpType, List<PowerUpBonus>>();
    ReferenceDataStore.RefData.PowerUpBonuses.ForEach(Add);
    loaded = true;
  }

  /// <summary>
  /// Not tied to loaded, so a later Load without force will not restore the bonuses.
  /// </summary>
  public static void RemoveAll()
  {
    bonuses = new Dictionary<PowerUpType, List<PowerUpBonus>>();
  }

  /// <summary>
  /// Bonuses are appended, so adding the same one twice gives it twice the weight in PickBonus.
  /// </summary>
  public static void Add(PowerUpBonus bonus)
  {
    if(bonuses == null)
    {
      bonuses = new Dictionary<PowerUpType, List<PowerUpBonus>>();
    }

    if(!bonuses.ContainsKey(bonus.PowerUpType))
    {
      bonuses[bonus.PowerUpType] = new List<PowerUpBonus>() { bonus } ;
    }
    else
    {
      bonuses[bonus.PowerUpType].Add(bonus);
    }
  }

  /**
  * @returns All bonuses
  */
  public static List<PowerUpBonus> All()
  {
    // Order follows the dictionary's type order, then the order bonuses were added.
    return new List<List<PowerUpBonus>>(bonuses.Values).Flatten<PowerUpBonus>();
  }

  /**
  * @returns All bonus type references
  */
  public static IEnumerable<string> AllBonusTypeReferences()
  {
    List<string> bonusTypeReferences = new List<string>();
    foreach (var bonus in All())
    {
      if(bonusTypeReferences.Contains(bonus.BonusTypeReference))
      {
        continue;
      }
      bonusTypeReferences.Add(bonus.BonusTypeReference);
    }

    return bonusTypeReferences;
  }

  /**
  * @param powerUpType - The power up type that contains set of bonuses
  * @param numMatched - Number of instances of the power up that were matched when receiving a power up as a reward; used to determine the
  *  add. power up bonuses that are available.
  * @param bonusToIgnore - An optional bonus to ignore, so that this bonus will be excluded when a roll is made
  * @returns A randomly selected power up based on the provided power up type, number of instances of the power up, and the bonus chance
  *  associated w/ each
  */
  public static PowerUpBonus PickBonus(PowerUpType powerUpType, int numMatched, PowerUpBonus bonusToIgnore = null)
  {
    List<PowerUpBonus> bonuses = BonusesForTypeAndNumMatched(powerUpType, numMatched);
    var eligibleBonusesByWeight = new Dictionary<PowerUpBonus, float>();
    bonuses.ForEach((PowerUpBonus bonus) =>
    {
      if(bonus != bonusToIgnore)
      {
        // Throws if the same bonus object is in the list twice.
        eligibleBonusesByWeight.Add(bonus, bonus.BonusChance);
      }
    });
    return Gilbert.ChooseByWeight(eligibleBonusesByWeight);
  }

  /**
  * @param powerUpType - The power up type that contains set of bonuses
  * @param numMatched - Number of instances of the power up that were matched when receiving a power up as a reward; used to determine the
  *  add. power up bonuses that are available.
  * @returns All power up bonuses associated with the provided power up type and number of instances
  */
  public static List<PowerUpBonus> BonusesForTypeAndNumMatched(PowerUpType powerUpType, int numMatched)
  {
    // Returns an empty list for unknown types or counts, so PickBonus then picks from nothing.
    List<PowerUpBonus> filteredBonuses = new List<PowerUpBonus>();
    if(!bonuses.ContainsKey(powerUpType))
    {
      return filteredBonuses;
    }

    List<PowerUpBonus> powerUpBonuses = bonuses[powerUpType];
    foreach (var bonus in powerUpBonuses)
    {
      if(bonus.NumOfAKind != numMatched)
      {
        continue;
      }

      filteredBonuses.Add(bonus);
    }

    return filteredBonuses;
  }
}
