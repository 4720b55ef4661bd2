using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Model
{
  /// <summary>
  /// The player: a front over the stores that hold their data. Values live in the user_data table
  /// (UserDataStore), currencies in player_items (PlayerItemStore), the level curve in LevelDataStore
  /// and the names and ids in AuthenticationStore. Created once the stores are loaded.
  /// </summary>
  public class User
  {
    public const string SOFT_CURRENCY = "soft_currency";
    public const string HARD_CURRENCY = "hard_currency";

    const string STARTING_ITEMS_GRANTED_KEY = "starting_items_granted";
    const string WIN_STREAK_KEY = "win_streak";
    const string WIN_STREAK_EXPIRY_KEY = "win_streak_expiry";
    const string LONGEST_WIN_STREAK_KEY = "longest_win_streak";
    const string HIGHEST_WIN_STREAK_REWARD_GRANTED_KEY = "highest_win_streak_reward_granted";
    const string GAMES_COMPLETED_KEY = "number_of_games_completed";
    const string LAST_PLAYED_STAGE_KEY = "last_played_stage";
    const string MARKETING_EMAIL_KEY = "marketing_email_checked";

    Texture2D avatar;
    bool avatarLoaded;

    /// <summary>
    /// The server's id for the player; -1 means no user id yet.
    /// </summary>
    public int Id {
      get { return UserDataStore.GetInt("user_id", -1); }
    }

    public string Name {
      get { return AuthenticationStore.GetBestUserName(); }
    }

    public string FacebookId {
      get { return AuthenticationStore.GetFacebookId(); }
    }

    public PlayerIdentifier PlayerIdentifier {
      get { return new PlayerIdentifier(Id, FacebookId); }
    }

    /// <summary>
    /// The avatar saved on the device, read once until ResetUserAvatar; null when there is none.
    /// </summary>
    public Texture2D Avatar {
      get {
        if (!avatarLoaded) {
          avatar = AuthenticatedUserSocialDataManager.GetUserAvatarFromDisk();
          avatarLoaded = true;
        }
        return avatar;
      }
    }

    public void ResetUserAvatar() {
      avatar = null;
      avatarLoaded = false;
    }

    /// <summary>
    /// Drops what is cached, so the next reads come from the stores again.
    /// </summary>
    public void Reset() {
      ResetUserAvatar();
    }

    #region Level and XP
    public int Level {
      get { return UserDataStore.Level; }
    }

    public long CumulativeXp {
      get { return long.Parse(UserDataStore.GetString("cumulative_xp", 0), CultureInfo.InvariantCulture); }
    }

    public long XpForCurrentLevel {
      get { return LevelDataStore.XpForLevel(Level); }
    }

    public long XpForNextLevel {
      get { return LevelDataStore.XpForLevel(Level + 1); }
    }

    public long XpRemainingToLevel {
      get { return XpForNextLevel - CumulativeXp; }
    }

    /// <summary>
    /// Adds the XP and raises the level for every level whose cumulative XP is reached, up to the
    /// last level, granting each new level's currency rewards. The progress within the level is kept
    /// with it, as XpCurveUpdater reads it at the next start (it would otherwise move the XP back).
    /// </summary>
    public void GrantXp(long amount) {
      long xp = CumulativeXp + amount;
      UserDataStore.Set("cumulative_xp", xp);
      int level = Level;
      while (level < LevelDataStore.MaxLevel && xp >= LevelDataStore.XpForLevel(level + 1)) {
        level++;
        PlayerItemStore.Grant(SOFT_CURRENCY, LevelDataStore.GetSoftCurrencyRewardForLevel(level));
        PlayerItemStore.Grant(HARD_CURRENCY, LevelDataStore.GetHardCurrencyRewardForLevel(level));
      }
      if (level != Level) {
        UserDataStore.Set("level", level);
      }
      UserDataStore.Set("level_progress_percent", XpCurveUpdater.CalculateLevelProgressPercent(xp, XpForCurrentLevel, XpForNextLevel, true));
    }
    #endregion

    #region Currencies
    public long SoftCurrency {
      get { return Quantity(SOFT_CURRENCY); }
    }

    public long HardCurrency {
      get { return Quantity(HARD_CURRENCY); }
    }

    static long Quantity(string itemReference) {
      var item = PlayerItemStore.Get(itemReference);
      return item == null ? 0 : item.Quantity;
    }

    public bool CanAfford(int amount, string itemReference) {
      return Quantity(itemReference) >= amount;
    }

    public bool CanAffordHardCurrency(int amount) {
      return CanAfford(amount, HARD_CURRENCY);
    }

    public bool CanAffordSoftCurrency(int amount) {
      return CanAfford(amount, SOFT_CURRENCY);
    }

    /// <summary>
    /// Spends the amount of the item; false, and nothing spent, when the player has too few.
    /// </summary>
    public bool UseCurrency(int amount, string itemReference) {
      return PlayerItemStore.Get(itemReference).Consume(amount);
    }

    public bool UseHardCurrency(int amount) {
      return UseCurrency(amount, HARD_CURRENCY);
    }

    public bool UseSoftCurrency(int amount) {
      return UseCurrency(amount, SOFT_CURRENCY);
    }

    public void GrantSoftCurrency(int amount) {
      PlayerItemStore.Grant(SOFT_CURRENCY, amount);
    }

    /// <summary>
    /// On the first start, grants the setting "starting_&lt;item reference&gt;" of each item that has
    /// one, once; returns what was granted (empty afterwards).
    /// </summary>
    public Dictionary<string, long> GrantStartingItemsIfApplicable() {
      var granted = new Dictionary<string, long>();
      if (UserDataStore.GetBool(STARTING_ITEMS_GRANTED_KEY, false)) {
        return granted;
      }
      foreach (var item in ItemStore.All()) {
        var key = "starting_" + item.Reference;
        if (!SettingsStore.ContainsKey(key)) {
          continue;
        }
        int quantity = SettingsStore.GetInt(key);
        PlayerItemStore.Grant(item.Reference, quantity);
        granted[item.Reference] = quantity;
      }
      UserDataStore.Set(STARTING_ITEMS_GRANTED_KEY, true);
      return granted;
    }

    public int TotalAmountSpent {
      get { return UserDataStore.GetInt(UserDataStore.TotalAmountSpentKey, 0); }
    }

    public bool HasSpent {
      get { return TotalAmountSpent > 0; }
    }

    public string LastPaymentDateString {
      get { return UserDataStore.GetString("last_payment_date", ""); }
    }

    public bool AdFree {
      get { return UserDataStore.GetBool("ad_free", false); }
    }
    #endregion

    #region Progress
    public int BestScore {
      get { return UserDataStore.GetInt("best_score", 0); }
    }

    public void UpdateBestScore(int score) {
      if (score > BestScore) {
        UserDataStore.Set("best_score", score);
      }
    }

    public int NumberOfGamesCompleted {
      get { return UserDataStore.GetInt(GAMES_COMPLETED_KEY, 0); }
      set { UserDataStore.Set(GAMES_COMPLETED_KEY, value); }
    }

    /// <summary>
    /// A player with no game and no XP yet, whose data the server's may replace without asking.
    /// </summary>
    public bool JustStarted {
      get { return NumberOfGamesCompleted == 0 && CumulativeXp == 0; }
    }

    public bool MarketingEmailChecked {
      get { return UserDataStore.GetBool(MARKETING_EMAIL_KEY, false); }
      set { UserDataStore.Set(MARKETING_EMAIL_KEY, value); }
    }

    public Stage LastPlayedStage {
      get { return StageStore.Get(UserDataStore.GetString(LAST_PLAYED_STAGE_KEY, "")); }
    }

    public void SetLastPlayedStage(string stageReference) {
      UserDataStore.Set(LAST_PLAYED_STAGE_KEY, stageReference);
    }

    /// <summary>
    /// The collectible tier the player has completed.
    /// </summary>
    public CollectibleTier CurrentTier {
      get { return CollectibleTierStore.Get(PlayerCollectibleStore.HighestCompleteTier); }
    }
    #endregion

    #region Win streak
    public int WinStreak {
      get { return UserDataStore.GetInt(WIN_STREAK_KEY, 0); }
    }

    public int LongestWinStreak {
      get { return UserDataStore.GetInt(LONGEST_WIN_STREAK_KEY, 0); }
    }

    public int HighestWinStreakRewardGranted {
      get { return UserDataStore.GetInt(HIGHEST_WIN_STREAK_REWARD_GRANTED_KEY, 0); }
    }

    public DateTime WinStreakExpiry {
      get {
        return DateTime.Parse(UserDataStore.GetString(WIN_STREAK_EXPIRY_KEY, DateTime.MinValue.ToString("o")),
          CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
      }
    }

    public void SetWinStreakExpiry(DateTime expiry) {
      UserDataStore.Set(WIN_STREAK_EXPIRY_KEY, expiry.ToString("o"));
    }

    /// <summary>
    /// A win adds one to the streak and gives it the setting "win_streak_expiry_hours" more to live;
    /// a loss ends it.
    /// </summary>
    public void UpdateWinStreak(bool won) {
      if (!won) {
        SetWinStreak(0);
        return;
      }
      SetWinStreak(WinStreak + 1);
      SetWinStreakExpiry(SystemTime.Now.AddHours(SettingsStore.GetInt("win_streak_expiry_hours")));
    }

    /// <summary>
    /// Ends a streak whose time is up.
    /// </summary>
    public void UpdateWinStreakInfoIfRequired() {
      if (WinStreak > 0 && WinStreakExpiry < SystemTime.Now) {
        SetWinStreak(0);
      }
    }

    /// <summary>
    /// Gives back the streak that the last game ended.
    /// </summary>
    public void SaveWinStreak(int previousWinStreak) {
      SetWinStreak(previousWinStreak);
    }

    public void UpdateHighestWinStreakGranted() {
      UserDataStore.Set(HIGHEST_WIN_STREAK_REWARD_GRANTED_KEY, WinStreak);
    }

    void SetWinStreak(int streak) {
      UserDataStore.Set(WIN_STREAK_KEY, streak);
      if (streak == 0) {
        UserDataStore.Set(HIGHEST_WIN_STREAK_REWARD_GRANTED_KEY, 0);
      }
      if (streak > LongestWinStreak) {
        UserDataStore.Set(LONGEST_WIN_STREAK_KEY, streak);
      }
    }
    #endregion
  }
}
