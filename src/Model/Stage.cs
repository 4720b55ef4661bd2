/*
 * Holds a game stage's configuration loaded from JSON and works out its derived state from several
 * stores. EventStore decides visibility and free play, TournamentStore marks tournament stages,
 * and StageStatsStore or participation records decide whether the player is new to it.
 * SettingsStore supplies the limits that size collectibles, themed questions and feature unlocks.
 * Equality and hashing use Reference alone. Cost and NonZeroCost both go through CalculateCost,
 * which may borrow the cost of the last unlocked stage, applies an event bet tier multiplier and
 * zeroes the cost only for free stages.
 */
using RaltaRa.LitJson;
using System;


namespace Model
{
  public class Stage
  {
    [JsonAlias ("level_requirement", false)]
    public readonly int LevelRequirement;

    [JsonAlias ("rtp", false)]
    public readonly float Rtp;

    [JsonAlias ("xp_reward", false)]
    public readonly int XpReward;

    /// <summary>
    /// Field initializers make 1 and "soft_currency" the starting values whenever an instance is
    /// built.
    /// </summary>
    [JsonAlias ("reward_multiplier", false)]
    public readonly float RewardMultiplier = 1f;

    [JsonAlias ("question_values", false)]
    public readonly int[] QuestionValues;

    [JsonAlias ("reference", false)]
    public readonly string Reference;

    [JsonAlias ("enable_powerups", false)]
    public readonly bool EnablePowerUps;

    [JsonAlias ("collectible_level", false)]
    public readonly int CollectibleLevel;

    [JsonAlias ("collectible_quantity", false)]
    public readonly int CollectibleQuantity;

    [JsonAlias ("minimum_themed_categories", false)]
    public readonly int MinimumThemedCategories;

    [JsonAlias ("maximum_themed_categories", false)]
    public readonly int MaximumThemedCategories;

    [JsonAlias ("final_jeopardy_themed", false)]
    public readonly bool FinalJeopardyThemed;

    [JsonAlias ("recycle_themed_content", false)]
    public readonly bool RecycleThemedContent;

    [JsonAlias ("special", false)]
    public readonly bool Special;

    [JsonAlias ("disabled", false)]
    public readonly bool Disabled;

    [JsonAlias ("cost", false)]
    public readonly int BaseCost;

    [JsonAlias ("cost_currency_type", false)]
    public readonly string CostCurrencyType = "soft_currency";

    [JsonAlias ("reward_currency_type", false)]
    public readonly string RewardCurrencyType = "soft_currency";

    [JsonAlias ("visible", false)]
    public readonly bool BaseVisible;

    [JsonAlias ("asset_bundle_name", false)]
    public readonly string AssetBundleName;

    [JsonAlias ("asset_bundle_version", false)]
    public readonly int AssetBundleVersion;

    [JsonAlias ("mastery_tiers", false)]
    public readonly int[] MasteryTierValues;

    public Stage ()
    {
    }

    public Stage (string reference,
      int levelRequirement,
      int cost,
      int[] questionValues,
      int minimumThemedCategories = 1,
      int maximumThemedCategories = 1,
      string costCurrencyType = "soft_currency",
      string rewardCurrencyType = "soft_currency",
      bool finalJeopardyThemed = false,
      bool recycleThemedContent = false,
      bool visible = true,
      bool special = false,
      bool disabled = false)
    {
      Reference = reference;
      LevelRequirement = levelRequirement;
      BaseCost = cost;
      QuestionValues = questionValues;
      MinimumThemedCategories = minimumThemedCategories;
      MaximumThemedCategories = maximumThemedCategories;
      CostCurrencyType = costCurrencyType;
      RewardCurrencyType = rewardCurrencyType;
      FinalJeopardyThemed = finalJeopardyThemed;
      RecycleThemedContent = recycleThemedContent;
      BaseVisible = visible;
      Special = special;
      Disabled = disabled;
      // Every stage built this way gets mastery tiers 1, 2 and 3, which
      // StageStats.MasteryTierCompleted counts against.
      MasteryTierValues = new int[] { 1, 2, 3 };
    }

    [JsonIgnore]
    public bool Visible {
      get {
        // An active event makes a stage visible even when its configured flag hides it.
        return BaseVisible || ActiveEvent != null;
      }
    }

    [JsonIgnore]
    public Event ActiveEvent {
      get {
        return EventStore.GetActive ("Stage", Reference, EventType.Active).First ();
      }
    }

    [JsonIgnore]
    public Tournament Tournament {
      get {
        return TournamentStore.Get (Reference);
      }
    }

    [JsonIgnore]
    public bool IsActiveEventStage {
      get {
        return Special && ActiveEvent != null;
      }
    }

    [JsonIgnore]
    public bool IsEventStage {
      get {
        // Unlike IsActiveEventStage, this queries EventStore.Get instead of GetActive.
        return Special && EventStore.Get ("Stage", Reference, EventType.Active).First () != null;
      }
    }

    [JsonIgnore]
    public bool IsTournamentStage {
      get {
        return Special && Tournament != null;
      }
    }

    private int[] doubleQuestionValues;
    public int[] DoubleQuestionValues {
      get {
        // Built once on first read and cached, so later reads reuse it: values {200, 400} give
        // {400, 800}.
        if (doubleQuestionValues == null) {
          doubleQuestionValues = new int[QuestionValues.Length];
          for (int i = 0; i < QuestionValues.Length; i++) {
            doubleQuestionValues [i] = QuestionValues [i] * 2;
          }
        }
        return doubleQuestionValues;
      }
    }

    private string langKey;
    public string LangKey {
      get {
        if (langKey == null) {
          // Cached after the first read, so it costs one string concatenation per instance.
          langKey = "stage." + Reference;
        }
        return langKey;
      }
    }

    public string Name {
      get {
        return TranslationStore.GetTranslation (LangKey);
      }
    }

    public string Fact {
      get {
        return TranslationStore.GetTranslation ("stage.fact." + Reference);
      }
    }

    public bool DropsCollectibles {
      get {
        return CollectibleLevel > 0 && CollectibleQuantity > 0;
      }
    }

    public bool ShufflerEnabled {
      get {
        // The setting names a stage whose level requirement acts as the threshold.
        var enableShufflerBeforeStage = StageStore.Get (SettingsStore.GetString ("category_shuffle_unlock_stage"));
        // When the named stage is not found, every non-special stage qualifies; otherwise a
        // threshold of level 5 enables a level-5 stage but not a level-4 one.
        var stageLevelIsGreaterThanShufflerLevel = enableShufflerBeforeStage == null || LevelRequirement >= enableShufflerBeforeStage.LevelRequirement;
        return stageLevelIsGreaterThanShufflerLevel && !Special;
      }
    }

    [JsonIgnore]
    public bool RecentlyUnlocked { get; set; }


    [JsonIgnore]
    public int MaxCollectiblesDropped {
      get {
        // Counts every question in a full game: 2 rounds of 30 plus 1 final gives 61, so a
        // quantity of 2 allows 122 collectibles.
        var maxNumQuestions = SettingsStore.GetInt ("rounds_per_game") * SettingsStore.GetInt ("questions_per_round") + SettingsStore.GetInt ("questions_per_final_round");
        return CollectibleQuantity * maxNumQuestions;
      }
    }

    [JsonIgnore]
    public bool IsNewForUser {
      get {
        // Tournament stages track play through participation records, other stages through stage
        // stats.
        if (IsTournamentStage) {
          var participation = PlayerTournamentParticipationStore.Get (Tournament);
          return participation == null || participation.NumMatchesPlayed == 0;
        } else {
          // New when no stats exist or the stats were never marked played.
          return !StageStatsStore.Exists (Reference) || !StageStatsStore.Get (Reference).PlayedStage;
        }
      }
    }

    [JsonIgnore]
    public StageStats Stats {
      get {
        return StageStatsStore.Get (Reference);
      }
    }

    [JsonIgnore]
    public string PackReference {
      get {
        return "stage_" + Reference;
      }
    }

    [JsonIgnore]
    public int MaxThemedQuestions {
      get {
        // The +1 counts the final clue: 30 questions over 2 rounds gives 61.
        var numClues = SettingsStore.GetInt ("questions_per_round") * SettingsStore.GetInt ("rounds_per_game") + 1;
        // Themed capacity is whole categories plus an optional themed final: 2 categories of 5
        // with a themed final gives 11, and Min(61, 11) is 11.
        var max = MaximumThemedCategories * SettingsStore.GetInt ("questions_per_category") + (FinalJeopardyThemed ? 1 : 0);
        return Math.Min (numClues, max);
      }
    }

    [JsonIgnore]
    public int EventXpReward {
      get {
        // Rounded down: 15 XP with a 1.5 multiplier gives 22.
        return (int)Math.Floor (XpReward * SettingsStore.GetFloat ("event_xp_multiplier"));
      }
    }

    [JsonIgnore]
    public bool IsFree {
      get {
        // Free only for a non-premium stage with an active event that the player has not yet
        // played.
        return ActiveEvent != null && !IsPremium && IsNewForUser;
      }
    }

    [JsonIgnore]
    public string AssetBundleUrl {
      get {
        // No URL without both a bundle name and a positive version.
        if (string.IsNullOrEmpty (AssetBundleName) || AssetBundleVersion <= 0) {
          return null;
        }
        var metadata = new AssetBundleMetadata (AssetBundleName, AssetBundleVersion);
        return metadata.Url;
      }
    }

    [JsonIgnore]
    public bool IsPremium {
      get {
        return CostCurrencyType == "hard_currency";
      }
    }

    [JsonIgnore]
    public bool IsEligibleForStageMastery {
      get {
        if (Feature.Disabled ("stage_mastery")) {
          return false;
        }
        var enableStageMasteryAtStage = StageStore.Get (SettingsStore.GetString ("stage_mastery.unlock_level"));
        var stageLevelIsGreaterThanStageMasteryLevel = enableStageMasteryAtStage == null || LevelRequirement >= enableStageMasteryAtStage.LevelRequirement;
        return stageLevelIsGreaterThanStageMasteryLevel && !Special;
      }
    }

    public static bool operator ==(Stage s1, Stage s2)
    {
      // A null left side equals only a null right side; otherwise the comparison falls to Equals,
      // which matches on Reference.
      return ReferenceEquals (s1, null) ? ReferenceEquals (s2, null) : s1.Equals (s2);
    }

    public static bool operator !=(Stage s1, Stage s2)
    {
      return !(s1 == s2);
    }

    public override bool Equals (object obj)
    {
      var stage = (Stage)obj;
      if (ReferenceEquals (stage, null) || ReferenceEquals (this, null)) {
        return false;
      }

      return stage.Reference == Reference;
    }

    public override int GetHashCode ()
    {
      // Hashes the same field Equals compares, so Stage keys in dictionaries and sets group by
      // reference.
      return Reference.GetHashCode ();
    }

    /// <summary>
    /// May return zero for a free stage; NonZeroCost skips that rule but still applies borrowing
    /// and the tier multiplier.
    /// </summary>
    public GameCost Cost (int level = 1, EventBetTier tier = null)
    {
      return CalculateCost (level, tier, true);
    }

    public GameCost NonZeroCost (int level = 1, EventBetTier tier = null)
    {
      return CalculateCost (level, tier, false);
    }

    public int MaxCurrencyRewarded (User user)
    {
      var maxRewardedCurrency = GoalBasedAI.CalculateGameMax (this);
      // With "use_highest_unlocked_stage" the multiplier comes from the last stage the user's
      // level unlocks; a game maximum of 1000 with 1.5 gives 1500, truncated to int.
      var rewardMultiplier = RewardCurrencyType == "use_highest_unlocked_stage" ?
        StageStore.LastUnlockedStage (user.Level, false).RewardMultiplier : RewardMultiplier;
      return (int)(maxRewardedCurrency * rewardMultiplier);
    }

    public bool IsMostRecentlyUnlockedStage (User user)
    {
      return StageStore.LastUnlockedStage (user.Level, false).Reference == Reference;
    }

    public bool IsUnlocked (User user)
    {
      return (user.Level >= LevelRequirement);
    }

    private GameCost CalculateCost (int level, EventBetTier tier, bool allowZeroCost)
    {
      var cost = 0;
      string costCurrencyType = null;
      // Borrowing follows the given level, not a user, and always bills in soft currency.
      if (CostCurrencyType == "use_highest_unlocked_stage") {
        var stage = StageStore.LastUnlockedStage (level, false);
        // This comparison uses the overloaded operator, so a stage equal by Reference to this one
        // falls through to BaseCost.
        if (stage != this) {
          // we'd hope that the cost of the highest stage is not defined, because then it would also be usin the highest stage.
          cost = stage.Cost ().Amount;
          costCurrencyType = "soft_currency";
        }
      }
      // Still null here means no cost was borrowed, so the stage's own cost and currency apply.
      if (costCurrencyType == null) {
        cost = BaseCost;
        costCurrencyType = CostCurrencyType;
      }
      if (tier != null) {
        // Truncated toward zero: 100 with a tier multiplier of 1.5 gives 150.
        cost = (int)(cost * tier.RewardMultiplier);
      }
      // The currency type is kept even when the amount is zeroed.
      if (allowZeroCost && IsFree) {
        cost = 0;
      }
      return new GameCost (cost, costCurrencyType);
    }
  }
}
