/*
 * Keeps invite rewards keyed by the friend count that unlocks them. It answers which rewards a
 * change in friend count reaches, and which milestones come next and before. All builds a new list
 * sorted by friend count on each call, and GetNext and GetPrevious rely on that ascending order.
 */
using System;
using System.Collections.Generic;
using Model;

public static class InviteRewardStore
{
  static Dictionary<int, InviteReward> rewardsByFriendCount;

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

    ReferenceDataStore.Load(force);
    RewardStore.Load(force);
    rewardsByFriendCount = new Dictionary<int, InviteReward>();
    if (ReferenceDataStore.RefData.InviteRewards != null) {
      foreach (InviteReward inviteReward in ReferenceDataStore.RefData.InviteRewards)
      {
        Add(inviteReward);
      }
    }
    loaded = true;
  }

  public static IEnumerable<InviteReward> All()
  {
    List<InviteReward> rewards = new List<InviteReward>(rewardsByFriendCount.Values);
    rewards.Sort(
      delegate(InviteReward r1, InviteReward r2)
      {
        return r1.Friends.CompareTo(r2.Friends);
      }
    );
    return rewards;
  }

  public static void Add(InviteReward inviteReward)
  {
    // Each friend count holds one reward, so a later reward with the same count replaces the
    // earlier one.
    rewardsByFriendCount[inviteReward.Friends] = inviteReward;
  }

  public static void RemoveAll()
  {
    rewardsByFriendCount.Clear();
  }

  public static InviteReward Get(int friendCount)
  {
    InviteReward inviteReward;
    rewardsByFriendCount.TryGetValue(friendCount, out inviteReward);
    return inviteReward;
  }

  // this method is responsible for retrieving all invite rewards that are hit when moving from one friend count to another
  // every invite reward between the 2 numbers (EXCLUSIVE of the old friend count and INCLUSIVE of the new friend count) is returned
  // optional parameter for subset of rewards should improve performance slightly
  public static ICollection<InviteReward> GetForFriendCountChange(int oldFriendCount, int newFriendCount, IEnumerable<InviteReward> rewardSubset = null) {
    var pendingRewards = new List<InviteReward>();
    // A supplied subset is used as given, unsorted, and the result keeps its order. Example with
    // rewards at 1, 3 and 5 friends: going from 1 to 5 returns the 3 and 5 rewards, while going
    // from 5 to 1 returns none.
    var currentRewards = rewardSubset ?? All();
    foreach (InviteReward inviteReward in currentRewards)
    {
      if (oldFriendCount < inviteReward.Friends && inviteReward.Friends <= newFriendCount)
      {
        pendingRewards.Add(inviteReward);
      }
    }
    return pendingRewards;
  }

  public static InviteReward GetNext(int currentCount) {
    var rewards = All();
    foreach (InviteReward inviteReward in rewards)
    {
      if (inviteReward.Friends > currentCount)
      {
        // With rewards at 1, 3 and 5, a count of 3 gives the 5 reward, and a count of 5 or more
        // gives null.
        return inviteReward;
      }
    }
    return null;
  }

  public static InviteReward GetPrevious(int currentCount) {
    var rewards = All();
    InviteReward previousReward = null;
    foreach (InviteReward inviteReward in rewards)
    {
      if (inviteReward.Friends > currentCount)
      {
        // Returns the last reward at or below the count. With rewards at 1, 3 and 5, a count of 4
        // gives 3, a count of 0 gives null, and a count of 9 gives 5.
        return previousReward;
      }
      previousReward = inviteReward;
    }
    return previousReward;
  }
}
