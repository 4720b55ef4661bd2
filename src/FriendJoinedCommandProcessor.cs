using System.Collections.Generic;
using Model;

/// <summary>
/// A Facebook friend of the player has joined the game. That raises the player's friend count by
/// one, so the invite rewards reached by the new count go to the mailbox, the same way the lobby's
/// friend count check sends them.
/// </summary>
public class FriendJoinedCommandProcessor : ICommandProcessor
{

  public FriendJoinedCommandProcessor()
  {
  }

  public void Process(Command command)
  {
    FriendTracker friendTracker = new FriendTracker(InviteRewardStore.All());
    int newFriendCount = friendTracker.PreviousFriendCount + 1;

    JeopardyLogger.FacebookInviteProgress(1);

    IEnumerable<InviteReward> rewardsUnlocked = friendTracker.SendRewardsIfAny(newFriendCount);
    if (rewardsUnlocked != null)
    {
      foreach (InviteReward rewardUnlocked in rewardsUnlocked)
      {
        JeopardyLogger.FacebookInviteComplete(rewardUnlocked.RewardReference);
      }
    }
  }
}
