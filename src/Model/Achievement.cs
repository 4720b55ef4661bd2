/*
 * Defines achievement records and the string ids used to refer to them. AchievementType holds the
 * fixed ids and builds per-stage and per-tier ids. Achievement is a JSON-loaded record whose
 * translated text comes from TranslationStore and whose rewards come from RewardStore, both looked
 * up by key.
 */
using System;
using RaltaRa.LitJson;
using System.Collections.Generic;
using Model;

namespace Model {
  /// <summary>
  /// These ids are plain strings, so any code comparing against them must match the exact text,
  /// including the generated forms below.
  /// </summary>
  public static class AchievementType {
    public const string CollectibleFirstEquip           = "collectible_first_equip";
    public const string CollectibleFirstCompleteSet     = "collectible_first_complete_set";
    public const string CollectibleFirstMergeable       = "collectible_first_mergeable";
    public const string CollectibleFirstMerge           = "collectible_first_merge";
    public const string CollectibleFirstUnlock          = "collectible_first_unlock";
    public const string PowerupsFirstIntroduction       = "powerups_first_introduction";
    public const string PowerupsFirstUse                = "powerups_first_use";
    public const string GameFirstShowFinished           = "game_first_show_finished";
    public const string GameFirstClueChosen             = "game_first_clue_chosen";
    public const string GameFirstDailyDouble            = "game_first_daily_double";
    public const string GameFirstWin                    = "game_first_win";
    public const string GameTutorialFinished            = "game_tutorial_finished";
    public const string MoneyPotFirstClaim              = "money_pot_first_claim";
    public const string CategoryShufflerSeen            = "category_shuffler_seen";
    public const string CategoryShuffleUsed             = "category_shuffle_used";
    public const string FinalJeopardyShuffleUsed        = "final_jeopardy_shuffle_used";
    public const string FullSetBonusReceive             = "full_set_bonus_receive";
    public const string SocialChallengePanelFirstView   = "social_challenge_panel_first_view";

    private const string CollectibleGathererTierPrefix    = "collectible_gatherer_tier";
    /// <summary>
    /// The trailing underscore here separates the prefix from the reference, whose own underscores
    /// are stripped.
    /// </summary>
    private const string StageFactSeenPrefix              = "stage_fact_seen_";

    public static string StageFactSeen(Stage stage) {
      return StageFactSeen(stage.Reference);
    }

    /// <summary>
    /// Underscores in the reference are removed before the prefix is added, so "stg_001" becomes
    /// "stage_fact_seen_stg001".
    /// </summary>
    public static string StageFactSeen(string stageReference) {
      return StageFactSeenPrefix + stageReference.Replace("_", string.Empty);
    }

    /// <summary>
    /// The tier number is appended with no separator, so tier 3 gives "collectible_gatherer_tier3".
    /// </summary>
    public static string CollectibleGathererTier(int tier) {
      return CollectibleGathererTierPrefix + tier;
    }
  }

/// <summary>
/// Achievement definition loaded from JSON through the aliases below. All fields are readonly after
/// construction.
/// </summary>
public class Achievement {
  [JsonAlias("reference", false)]
  public readonly string Reference;

  [JsonAlias("action_required", false)]
  public readonly string ActionRequired;

  [JsonAlias("progress_required", false)]
  public readonly int ProgressRequired;

  [JsonAlias("reward_reference", false)]
  public readonly string RewardReference;

  [JsonAlias("visible", false)]
  public readonly bool Visible;

  /// <summary>
  /// The parameterless form leaves every field at its default, so ActionRequired and
  /// RewardReference stay null until deserialization fills them.
  /// </summary>
  public Achievement() { /* Needed for deserialization */ }
  public Achievement(string reference,
                     string action           = null,
                     int progress            = 1,
                     string reward           = null,
                     bool visible            = false) {

    this.Reference        = reference;
    this.ActionRequired   = action;
    this.ProgressRequired = progress;
    this.RewardReference  = reward;
    this.Visible          = visible;
  }

  public string Description {
    get {
      // ProgressRequired is passed to the translation, so the description text can show the target
      // count.
      return TranslationStore.GetTranslation(this.DescriptionLangKey, ProgressRequired);
    }
  }

  public string LangKey {
    get {
      return "achievement." + this.Reference;
    }
  }

  public string DescriptionLangKey {
    get {
      return "achievement.description." + this.ActionRequired;
    }
  }

  public List<Model.Reward> Reward {
    get {
      return RewardStore.Get(this.RewardReference);
    }
  }

  public bool RequiresGoals {
    get {
      // ActionRequired must be non-null here, because StartsWith is called on it directly.
      return this.ActionRequired.StartsWith("goal_");
    }
  }

  public void GrantReward() {
    // When there is no reward reference, nothing is granted and nothing is thrown.
    if (!string.IsNullOrEmpty(this.RewardReference)) {
      RewardStore.Grant(this.RewardReference);
    }
  }

  public Reward GetSpecificRewardByReference(string rewardReference)
  {
    // List.Find returns null when no reward in the list has this reference.
    return this.Reward.Find( reward => reward.RewardReference == rewardReference );
  }

  public Reward GetSpecificRewardByItemType(string itemType)
  {
    // Each candidate reward's item is fetched from ItemStore to compare its type, and null is
    // returned if none matches.
    return this.Reward.Find( reward => ItemStore.Get(reward.RewardReference).Type == itemType );
  }
}
}
