/*
 * Plain JSON-mapped row linking a stage, leaderboard type and reward tier to a reward type,
 * reference and quantity; deserialization fills its read-only fields.
 */
using RaltaRa.LitJson;


namespace Model
{
  public class StageLeaderboardReward
  {
    [JsonAlias ("stage_reference", false)]
    public readonly string StageReference;

    [JsonAlias ("leaderboard_type", false)]
    public readonly string LeaderboardType;

    [JsonAlias ("reward_tier_reference", false)]
    public readonly string RewardTierReference;

    [JsonAlias ("reward_type", false)]
    public readonly string RewardType;

    [JsonAlias ("reward_reference", false)]
    public readonly string RewardReference;

    [JsonAlias ("reward_quantity", false)]
    public readonly int RewardQuantity;
  }
}
