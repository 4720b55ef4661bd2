/*
 * Groups the reference data's stage leaderboard rewards by leaderboard key, resolving each
 * reward's tier by reference, and serves them per leaderboard. Load rebuilds the tier map before
 * the rewards, since the reward pass looks tiers up there.
 */
using System.Collections.Generic;
using Model;

public static class LeaderboardRewardStore {
	private static bool loaded;
	private static Dictionary<string, RewardTier> rewardTiers;
	private static Dictionary<Model.Leaderboard.Key, LeaderboardRewards> rewardsByLeaderboard;

	public static void Unload() {
		loaded = false;
	}
	
	public static void Load(bool force = false) {
		if (loaded && !force) return;
		ReferenceDataStore.Load(force);

		AddAllRewardTiers();
		AddAllRewards();

		loaded = true;
	}

	public static LeaderboardRewards Get(string leaderboardType, string otherReference) {
		// For daily boards the reference is dropped, so every daily tournament shares one entry:
		// Get("daily_cumulative_earned", "t7") looks up ("daily_cumulative_earned", null, true). A
		// miss returns a new empty LeaderboardRewards, not null.
		if (leaderboardType == "daily_cumulative_earned") { otherReference = null; }
		Model.Leaderboard.Key leaderboardKey = new Model.Leaderboard.Key(leaderboardType, otherReference, true);
		LeaderboardRewards rewards;
		rewardsByLeaderboard.TryGetValue(leaderboardKey, out rewards);
		return rewards ?? new LeaderboardRewards();
	}

	private static void AddAllRewardTiers() {
		rewardTiers = new Dictionary<string, RewardTier>();
		foreach (RewardTier tier in ReferenceDataStore.RefData.RewardTiers) {
			rewardTiers[tier.Reference] = tier;
		}
	}

	private static void AddAllRewards() {
		rewardsByLeaderboard = new Dictionary<Model.Leaderboard.Key, LeaderboardRewards>();
		foreach (StageLeaderboardReward stageLeaderboardReward in ReferenceDataStore.RefData.StageLeaderboardRewards) {
			Model.Leaderboard.Key leaderboardKey = new Model.Leaderboard.Key(stageLeaderboardReward.LeaderboardType, stageLeaderboardReward.StageReference, true);
			if (!rewardsByLeaderboard.ContainsKey(leaderboardKey)) { rewardsByLeaderboard[leaderboardKey] = new LeaderboardRewards(); }
			LeaderboardRewards leaderboardRewards = rewardsByLeaderboard[leaderboardKey];
			// The indexer throws KeyNotFoundException when a reward names a tier that is not in
			// the reference data.
			RewardTier rewardTier = rewardTiers[stageLeaderboardReward.RewardTierReference];
			leaderboardRewards.Add(rewardTier, stageLeaderboardReward);
		}
	}
}
