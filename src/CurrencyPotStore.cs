/*
 * Tracks a timed currency pot that fills over a settings-defined period after each claim, with a
 * capacity set by the player's highest completed collectible tier. Load reads the last claim time
 * and tier from UserDataStore and builds the per-tier capacity table. Claim grants soft currency
 * and then Reset writes the new claim time and tier back to UserDataStore.
 */
using System;
using Model;
using UnityEngine;

public static class CurrencyPotStore
{
  private const string LAST_CURRENCY_CLAIM = "last_currency_claim";
  private const string LAST_CLAIM_TIER = "currency_pot_last_collectible_tier";
  private static int[] levels;

  public static DateTime LastCurrencyClaim { get; set; }
  public static int LastCollectibleTier { get; private set; }
  public static int SecondsSinceClaim
  {
    get
    {
      // Without server time the pot reads as just claimed, so it shows empty and is not claimable
      // by time. A claim time in the future is also clamped to zero below.
      if (!Valrovan.HasServerTime)
      {
        return 0;
      }

      DateTime now = SystemTime.Now;
      int secondsSinceClaim = (int)now.Subtract(LastCurrencyClaim).TotalSeconds;
      return Math.Max(0, secondsSinceClaim);
    }
  }
  public static DateTime WhenPotWillBeFull { get { return LastCurrencyClaim.AddSeconds(SecondsPerClaim); } }
  public static int SecondsPerClaim { get; private set; }
  public static int SecondsLeftToClaim { get { return Math.Max(0, SecondsPerClaim - SecondsSinceClaim); } }
  public static int FullPotAmount { get { return levels[PlayerCollectibleStore.HighestCompleteTier]; } }
  /// <summary>
  /// Example: with SecondsPerClaim of 3600 and 1800 seconds elapsed, the fill is 0.5, and past the
  /// full period it stays at 1.
  /// </summary>
  public static float CurrentFillPercent { get { return Mathf.Clamp01((float)SecondsSinceClaim / (float)SecondsPerClaim); } }
  /// <summary>
  /// Completing a higher tier than the one recorded at the last claim makes the pot claimable at
  /// once, whatever the elapsed time.
  /// </summary>
  public static bool IsClaimable { get { return PlayerCollectibleStore.HighestCompleteTier > LastCollectibleTier || IsClaimableByTime; } }
  public static bool IsClaimableByTime { get { return SecondsSinceClaim >= SecondsPerClaim; } }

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

    UserDataStore.Load(force);
    SettingsStore.Load(force);
    PlayerItemStore.Load(force);
    ReferenceDataStore.Load(force);
    PlayerCollectibleStore.Load(force);
    CollectibleTierStore.Load(force);

    // With no stored claim, or one stored under another culture, the pot starts full.
    DateTime lastClaim;
    LastCurrencyClaim = DateTime.TryParse(UserDataStore.GetString(LAST_CURRENCY_CLAIM, "01-01-01"), out lastClaim) ? lastClaim : DateTime.MinValue;
    LastCollectibleTier = UserDataStore.GetInt(LAST_CLAIM_TIER, 0);
    SecondsPerClaim = SettingsStore.GetInt("currency_pot_time");
    var tiers = CollectibleTierStore.All();
    levels = new int[tiers.Count];
    foreach (CollectibleTier tier in tiers)
    {
      // Capacities are indexed by SetLevel, so SetLevels must run from 0 to one less than the tier
      // count, and HighestCompleteTier must fall in that range for FullPotAmount.
      levels[tier.SetLevel] = tier.CurrencyPotCapacity;
    }
    loaded = true;
  }

  public static void Reset()
  {
    LastCurrencyClaim = SystemTime.Now;
    // The time is stored with ToString and read back with TryParse in Load, both under the current
    // culture.
    UserDataStore.Set(LAST_CURRENCY_CLAIM, LastCurrencyClaim.ToString());
    LastCollectibleTier = PlayerCollectibleStore.HighestCompleteTier;
    UserDataStore.Set(LAST_CLAIM_TIER, LastCollectibleTier);
  }

  // this lets us instantly give the player an increment worth of currency to claim
  public static void Refill()
  {
    LastCurrencyClaim = SystemTime.Now.AddSeconds(-SecondsPerClaim);
    UserDataStore.Set(LAST_CURRENCY_CLAIM, LastCurrencyClaim.ToString());
  }

  public static int Claim()
  {
    if (!IsClaimable)
    {
      return 0;
    }
    
    PlayerItemStore.Get("soft_currency").Grant(FullPotAmount);
    Reset();

    // Reset leaves HighestCompleteTier unchanged, so this equals the amount granted above.
    return FullPotAmount;
  }
}
