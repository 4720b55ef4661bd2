/*
 * Collects stage leaderboard rewards grouped by reward tier, and also keeps every reward in one
 * flat list in the order it was added. Add is the only way in and feeds both collections, so they
 * hold the same rewards. Callers read the tiers back sorted by OrderedTiers, get a tier's rewards
 * by tier object or by its Reference string, and take the first-added reward's reference as the
 * main one.
 */
using System;
using System.Collections.Generic;

using Utilities;

namespace Model
{
    public class LeaderboardRewards
    {
        private readonly List<StageLeaderboardReward> unstructuredRewards;
        /// <summary>
        /// A tier key is created on its first Add, so no key ever maps to an empty list.
        /// </summary>
        private readonly Dictionary<RewardTier, List<StageLeaderboardReward>> rewards;

        public LeaderboardRewards()
        {
            rewards = new Dictionary<RewardTier, List<StageLeaderboardReward>>();
            unstructuredRewards = new List<StageLeaderboardReward>();
        }

        public void Add(RewardTier tier, StageLeaderboardReward reward)
        {
            if (!rewards.ContainsKey(tier))
                rewards[tier] = new List<StageLeaderboardReward>();

            rewards[tier].Add(reward);
            unstructuredRewards.Add(reward);
        }

        public OrderedSet<RewardTier> OrderedTiers()
        {
            // The set is filled in dictionary key order and is given RewardTierComparer for its
            // ordering.
            var tiers = new OrderedSet<RewardTier>(new RewardTierComparer());
            foreach (var tier in rewards.Keys)
                tiers.Add(tier);

            return tiers;
        }

        public List<StageLeaderboardReward> Get(RewardTier tier)
        {
            List<StageLeaderboardReward> rewwardsPerTier;
            // TryGetValue leaves the out variable null for a tier that was never added, so callers
            // get null, not an empty list.
            rewards.TryGetValue(tier, out rewwardsPerTier);

            return rewwardsPerTier;
        }

        public List<StageLeaderboardReward> Get(string rewardTierReference)
        {
            // A linear scan by Reference string; if no tier matches, null is returned.
            foreach (var pair in rewards)
            {
                if (pair.Key.Reference == rewardTierReference)
                    return pair.Value;
            }

            return null;
        }

        public string GetMainRewardReference()
        {
            if (unstructuredRewards.IsEmpty())
                return String.Empty;

            return unstructuredRewards.First().RewardReference;
        }

        private class RewardTierComparer : IComparer<RewardTier>
        {
            // Sorts them with all the global leaderboards
            // at the beginning of a list, based on the minimum range, then followed by
            // all the specific leaderboard rewards, sorted based on the maximum range.
            public int Compare(RewardTier a, RewardTier b)
            {
                if (a.RangeType == RewardTierRangeType.GLOBAL && b.RangeType == RewardTierRangeType.GLOBAL) {
                    return a.Min.Value.CompareTo(b.Min.Value);
                }

                if (a.RangeType == RewardTierRangeType.GLOBAL) {
                    return -1;
                }

                if (b.RangeType == RewardTierRangeType.GLOBAL) {
                    return 1;
                }

                // Two specific tiers with Max 10 and Max 50 sort as 10 then 50; if either Max is
                // null they compare as equal.
                if (a.Max != null && b.Max != null) {
                    return a.Max.Value.CompareTo(b.Max.Value);
                }

                return 0;
            }
        }
    }
}
