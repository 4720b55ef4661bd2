using System;
using RaltaRa.LitJson;

namespace Model
{
  /// <summary>
  /// A daily or weekly goal of the reference data. Per-player progress lives in PlayerGoal.
  /// </summary>
  public class Goal
  {
    [JsonAlias("reference", false)]
    public readonly string Reference;

    /// <summary>
    /// What counts towards the goal, such as "win_jd", "collect_gems" or "win_games".
    /// </summary>
    [JsonAlias("type", false)]
    public readonly string Type;

    /// <summary>
    /// Length in hours, used when the interval is Unknown.
    /// </summary>
    [JsonAlias("duration", false)]
    public readonly int Duration;

    [JsonAlias("disabled", false)]
    public readonly bool Disabled;

    /// <summary>
    /// Reference of the stage the player must have unlocked to be given the goal.
    /// </summary>
    [JsonAlias("stage_requirement", false)]
    public readonly string StageRequirement;

    /// <summary>
    /// Base requirement; PlayerGoalStore.GetProgressRequirement scales it for the player.
    /// </summary>
    [JsonAlias("progress_requirement", false)]
    public readonly int ProgressRequirement;

    [JsonAlias("reward_model", false)]
    public readonly string RewardModel;

    [JsonAlias("reward_reference", false)]
    public readonly string RewardReference;

    [JsonAlias("reward_quantity", false)]
    public readonly long RewardQuantity;

    private string intervalString;

    public Goal()
    {
      /* Needed for deserialization */
      Interval = GoalInterval.Unknown;
    }

    /// <summary>
    /// "daily" or "weekly"; any other text gives Unknown.
    /// </summary>
    [JsonAlias("interval", false)]
    public string IntervalString
    {
      get { return intervalString; }
      set
      {
        intervalString = value;
        GoalInterval interval;
        Interval = !string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out interval) && Enum.IsDefined(typeof(GoalInterval), interval)
          ? interval
          : GoalInterval.Unknown;
      }
    }

    [JsonIgnore]
    public GoalInterval Interval { get; private set; }

    /// <summary>
    /// The text shown for the goal, keyed by its type; the view fills in the requirement.
    /// </summary>
    [JsonIgnore]
    public Translateable Description
    {
      get { return new Translateable("goal.description." + Type); }
    }

    /// <summary>
    /// Only Item rewards are granted; any other model grants nothing.
    /// </summary>
    public void GrantReward()
    {
      if (RewardModel == "Item" && !string.IsNullOrEmpty(RewardReference))
      {
        PlayerItemStore.Grant(RewardReference, (int)RewardQuantity);
      }
    }
  }
}
