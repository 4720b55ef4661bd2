using System.Collections.Generic;
using RaltaRa.LitJson;

namespace Model
{
  /// <summary>
  /// A reward for reaching a number of friends; what it grants is the reward group named by
  /// RewardReference.
  /// </summary>
  public class InviteReward
  {
    [JsonAlias("reference", false)]
    public readonly string Reference;

    [JsonAlias("friends", false)]
    public readonly int Friends;

    [JsonAlias("reward_reference", false)]
    public readonly string RewardReference;

    public InviteReward() { /* Needed for deserialization */ }

    public InviteReward(string reference, int friends, string rewardReference)
    {
      Reference = reference;
      Friends = friends;
      RewardReference = rewardReference;
    }

    /// <summary>
    /// Looked up on every access; empty when the reward reference is unknown.
    /// </summary>
    [JsonIgnore]
    public List<Reward> Rewards
    {
      get { return RewardStore.Get(RewardReference); }
    }
  }
}
