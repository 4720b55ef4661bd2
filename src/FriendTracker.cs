using System.Collections.Generic;
using Model;
using RaltaRa.LitJson;

/// <summary>
/// Follows the player's friend count between checks and sends the invite rewards reached since the
/// last one to the mailbox. The last count is kept in user data.
/// </summary>
public class FriendTracker
{
  private const string FRIEND_COUNT_USERDATA = "invite_reward_friend_count";

  private readonly List<InviteReward> rewards;

  /// <summary>
  /// The friend count of the latest check; 0 before any.
  /// </summary>
  public static int LatestFriendCount
  {
    get { return UserDataStore.GetInt(FRIEND_COUNT_USERDATA, 0); }
  }

  /// <summary>
  /// The rewards this tracker grants, usually InviteRewardStore.All().
  /// </summary>
  public FriendTracker(IEnumerable<InviteReward> rewards)
  {
    this.rewards = new List<InviteReward>(rewards ?? new List<InviteReward>());
  }

  /// <summary>
  /// The count stored by the previous check.
  /// </summary>
  public int PreviousFriendCount
  {
    get { return LatestFriendCount; }
  }

  /// <summary>
  /// Stores the new count and creates one mailbox message per reward of each invite reward passed
  /// on the way up; returns those invite rewards, or null when none was reached. A lower count is
  /// stored too, but rewards already passed are not sent again until the count rises above the
  /// highest one sent.
  /// </summary>
  public IEnumerable<InviteReward> SendRewardsIfAny(int newFriendCount)
  {
    int previousCount = PreviousFriendCount;
    int highestRewarded = UserDataStore.GetInt(FRIEND_COUNT_USERDATA + "_rewarded", previousCount);
    int from = System.Math.Max(previousCount, highestRewarded);

    UserDataStore.Set(FRIEND_COUNT_USERDATA, newFriendCount);
    if (newFriendCount <= from)
    {
      return null;
    }
    UserDataStore.Set(FRIEND_COUNT_USERDATA + "_rewarded", newFriendCount);

    var reached = new List<InviteReward>(InviteRewardStore.GetForFriendCountChange(from, newFriendCount, rewards));
    if (reached.Count == 0)
    {
      return null;
    }

    foreach (InviteReward inviteReward in reached)
    {
      foreach (Reward reward in inviteReward.Rewards)
      {
        var mailboxReward = new MailboxReward(reward.RewardReference, reward.RewardModelString, reward.Quantity);
        JsonData data = JsonMapper.ToObject(JsonMapper.ToJson(mailboxReward));
        data["friend_count"] = inviteReward.Friends;
        data["invite_reward_reference"] = inviteReward.Reference;
        MailboxMessageStore.Create(MailboxMessage.MessageTypes.FriendInviteReward, data, SystemTime.Now);
      }
    }
    return reached;
  }
}
