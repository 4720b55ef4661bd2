using System;
using System.Collections.Generic;
using Model;

/**
* A store of {PowerUpType, PowerUp} mappings, containing the powerups that should display when power up rewards are given.
*/
public static class PowerUpStore
{
  /// <summary>
  /// Keys are formed from the prefix plus the enum name.
  /// </summary>
  private static string USERDATA_PREFIX_SEEN_POWERUP = "seen_powerup_";
  private static string USERDATA_PREFIX_USED_POWERUP = "used_powerup_";
  private static Dictionary<PowerUpType, PowerUp> powerUps;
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
    SettingsStore.Load(force);
    StageStore.Load(force);
    UserDataStore.Load(force);

    powerUps = new Dictionary<PowerUpType, PowerUp>();
    AddPowerUpsFromList(ReferenceDataStore.RefData.PowerUps);
    loaded = true;
  }

  public static List<PowerUp> All()
  {
    return new List<PowerUp>(powerUps.Values);
  }

  public static List<PowerUpType> AllTypes()
  {
    return new List<PowerUpType>(powerUps.Keys);
  }

  /// <summary>
  /// Throws KeyNotFoundException for a type missing from the reference data.
  /// </summary>
  public static PowerUp GetPowerUpByType(PowerUpType type)
  {
    return powerUps[type];
  }

  /**
  * @param stage - The stage to potentially generate power ups for
  * @param toIgnore - An optional function, that given an power up type can determine whether a power up of that type should get ignored in a roll
  * @return All potential power ups that should get unlocked for the given stage based on a configured number of rolls
  */
  public static List<PowerUp> Get(Stage stage, Func<PowerUpType, bool> toIgnore=null)
  {
    // Each roll is independent, so the same power-up can come back more than once.
    int numToGet = SettingsStore.GetInt("number_of_power_ups");
    List<PowerUp> newPowerUps = new List<PowerUp>();

    // Get a power up for each roll and add it to the list
    for (int index = 0; index < numToGet; index++)
    {
      newPowerUps.Add(ChooseRandomPowerUp(stage, index, toIgnore));
    }

    // Sorted for display order, so the roll that produced each power-up is lost.
    newPowerUps.Sort((PowerUp p1, PowerUp p2) => p1.Order.CompareTo(p2.Order));
    return newPowerUps;
  }

  public static bool HasPowerUpBeenSeen(PowerUpType type)
  {
    // Only a stored 1 counts as seen; missing keys default to 0.
    return UserDataStore.GetInt(USERDATA_PREFIX_SEEN_POWERUP + type, 0) == 1;
  }

  public static void MarkSeen(PowerUpType type)
  {
    UserDataStore.Set(USERDATA_PREFIX_SEEN_POWERUP + type, 1);
  }

  public static void MarkUnSeen(PowerUpType type)
  {
    UserDataStore.Set(USERDATA_PREFIX_SEEN_POWERUP + type, 0);
  }

  public static bool HasPowerUpBeenUsed(PowerUpType type)
  {
    // Checks only that the key exists, so MarkUsed's value does not matter.
    return UserDataStore.Exists(USERDATA_PREFIX_USED_POWERUP + type);
  }

  public static void MarkUsed(PowerUpType type)
  {
    UserDataStore.Set(USERDATA_PREFIX_USED_POWERUP + type, 1);
  }

  public static PowerUp ChooseRandomPowerUp(Stage stage, int roll, Func<PowerUpType, bool> toIgnore=null)
  {
    var powerUpsByRollChance = new Dictionary<PowerUp, float>();

    foreach (var kvp in powerUps)
    {
      if(toIgnore != null && toIgnore(kvp.Key))
      {
        continue;
      }

      var powerUp = kvp.Value;
      // Odds has to have an entry for every roll index up to number_of_power_ups, or this throws.
      // Power-ups not eligible on the stage stay in the draw with weight zero.
      float odds = powerUp.EligibleOnStage(stage) ? powerUp.Odds[roll] : 0;
      powerUpsByRollChance.Add(kvp.Value, odds);
    }

    return Gilbert.ChooseByWeight(powerUpsByRollChance);
  }

  private static void AddPowerUpsFromList(PowerUp[] allPowerUps)
  {
    powerUps.Clear();
    foreach (PowerUp powerUp in allPowerUps)
    {
      // A later entry of the same type overwrites an earlier one.
      powerUps[powerUp.Type] = powerUp;
    }
  }
}
