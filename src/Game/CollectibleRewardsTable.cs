/*
 * Collects collectible rewards grouped by PlayerCollectible and sums their quantities in total,
 * per collectible, or per collectible for one grant source. Rewards whose PlayerCollectible values
 * are equal share one list.
 */
using System.Collections.Generic;
using Model;

namespace Game
{
    public class CollectibleRewardsTable
    {
        private Dictionary<PlayerCollectible, List<CollectibleReward>> rewardsByCollectible = new Dictionary<PlayerCollectible, List<CollectibleReward>>();

        public CollectibleRewardsTable() {}

        public void Add(CollectibleReward collectibleReward)
        {
            if (!rewardsByCollectible.ContainsKey(collectibleReward.PlayerCollectible)) {
                rewardsByCollectible[collectibleReward.PlayerCollectible] = new List<CollectibleReward>();
            }

            rewardsByCollectible[collectibleReward.PlayerCollectible].Add(collectibleReward);
        }

        public List<CollectibleReward> GetAllRewards()
        {
            // Concatenates the per-collectible lists, so rewards for the same collectible come out
            // next to each other.
            return new List<List<CollectibleReward>>(rewardsByCollectible.Values).Flatten();
        }

        public Dictionary<PlayerCollectible, List<CollectibleReward>> GetRewardsByCollectible()
        {
            // Returns the live dictionary, so edits made by callers change this table.
            return rewardsByCollectible;
        }

        // Quantity of collectibles earned (combining all grant sources)
        public Dictionary<PlayerCollectible, int> GetQuantityByCollectible()
        {
            var quantityByCollectible = new Dictionary<PlayerCollectible, int>();

            foreach (var kvp in rewardsByCollectible) {
                // This sums the quantities of all rewards for each collectible. For example,
                // rewards of 2 and 3 give 5.
                quantityByCollectible[kvp.Key] = kvp.Value.Map( col => col.Quantity ).Reduce( (total, quant) => total + quant, 0);
            }

            return quantityByCollectible;
        }

        public int GetTotalQuantity()
        {
            List<int> totalPerCollectible = new List<int>(GetQuantityByCollectible().Values);
            // This adds up the per-collectible sums, so the example above plus another collectible
            // with 4 gives 9.
            return totalPerCollectible.Reduce((total, quant) => total + quant, 0);
        }

        // Quantity of collectibles earned by specific source
        public Dictionary<PlayerCollectible, int> GetQuantityBySource(CollectibleGrantSource source)
        {
            var quantityBySource = new Dictionary<PlayerCollectible, int>();

            foreach (var kvp in rewardsByCollectible) {
                // Rewards from other sources count as 0, so every collectible in the table
                // appears, possibly with 0.
                int qtyFromSource = kvp.Value.Map( col => col.Source == source ? col.Quantity : 0 ).Reduce( (total, quant) => total + quant, 0);
                quantityBySource[kvp.Key] = qtyFromSource;
            }

            return quantityBySource;
        }
    }
}
