/*
 * Shows a leaderboard's top reward tiers plus a button for the full list. Initialize clears any
 * earlier rows and button and wraps the caller's callback so it receives this store. It then
 * fetches the rewards, creates one row per tier up to maxRewards, and adds the button, using the
 * main reward's item reference for its icon.
 */
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace View.Leaderboards
{
    public class RewardsSegment : MonoBehaviour
    {
        [SerializeField] private int maxRewards;
        [SerializeField] private MultiPrefabInstantiator rewardPrefabber;
        [SerializeField] private PrefabInstantiator moreRewardsButtonPrefabber;
        [SerializeField] private Sprite hardCurrencyRewardSprite;
        [SerializeField] private Sprite softCurrencyRewardSprite;

        private LeaderboardStoreHelper store;
        private UnityAction rewardsButtonAction;
        private MoreRewardsButton moreRewardsButton;

        public void Initialize(LeaderboardStoreHelper store, UnityAction<LeaderboardStoreHelper> rewardsButtonAction)
        {
            this.store = store;
            // Clearing first lets Initialize run again without stacking rows or buttons.
            rewardPrefabber.DestroyAllObjects();
            moreRewardsButtonPrefabber.DestroyObject();
            // The wrapper binds the store now, so the button's action takes no arguments.
            this.rewardsButtonAction = () => rewardsButtonAction(store);

            Model.LeaderboardRewards rewards = this.store.GetRewards();
            InitializeRewards(rewards);
            // GetRewards returns an empty set for a board with no rewards.
            InitializeMoreRewardsButton(rewards.GetMainRewardReference());
        }

        private void InitializeRewards(Model.LeaderboardRewards rewards)
        {
            OrderedSet<Model.RewardTier> tiers = rewards.OrderedTiers();
            // Example: maxRewards 3 with 5 tiers makes rows for the first 3 in tier order; with 2
            // tiers it makes both, and with zero or less it makes none.
            for (int i = 0; i < Mathf.Min(maxRewards, tiers.Count); i++) {
                LeaderboardReward reward = rewardPrefabber.InstantiateOneOfMany<LeaderboardReward>();
                // Each row gets a new reward helper, so amounts are scaled by the store's
                // participation when it has one.
                reward.Initialize(store.RewardHelper, tiers[i], rewards.Get(tiers[i]));
            }
        }

        private void InitializeMoreRewardsButton(string itemReference)
        {
            moreRewardsButton = moreRewardsButtonPrefabber.Instantiate<MoreRewardsButton>();
            moreRewardsButton.Initialize(rewardsButtonAction, itemReference);
        }
    }
}
