/*
 * Computes and applies a player's end-of-game rewards: XP, soft and hard currency, and
 * collectibles. Collectibles are queued in pendingCollectibles during play by
 * GivePendingCollectible and granted only when GrantRewardsOnGameEnd runs, which grants XP, then
 * currency, then the queued collectibles plus any power-up bonus. Quantities come from the
 * injected IRewardAmounts, and what was granted is kept in ItemsGranted and CollectiblesGranted
 * for the total properties to read.
 */
using System.Collections.Generic;
using Model;
using System;

namespace Game
{
    public class Rewards
    {
        private readonly User user;
        private readonly Stage currentStage;
        /// <summary>
        /// Holds one record per queued drop; nothing in it reaches the player before
        /// GrantAllPendingCollectibles.
        /// </summary>
        private CollectibleRewardsTable pendingCollectibles = new CollectibleRewardsTable();
        private readonly IRewardAmounts rewardAmounts;

        public Rewards(User user, Stage currentStage, IRewardAmounts rewardAmounts)
        {
            this.user = user;
            this.currentStage = currentStage;
            this.rewardAmounts = rewardAmounts;

            ItemsGranted = new List<PlayerItem>();
            CollectiblesGranted = new CollectibleRewardsTable();
        }

        public float RewardMultiplier
        {
            get { return rewardAmounts.RewardMultiplier(); }
        }

        public int XPForGame
        {
            get { return rewardAmounts.XPQuantity(); }
        }

        public long TotalSoftCurrencyGranted
        {
            get { return TotalCurrencyGranted("soft_currency"); }
        }

        public long TotalHardCurrencyGranted
        {
            get { return TotalCurrencyGranted("hard_currency"); }
        }

        public int TotalSoftCurrencyGrantedFromBonus { get; private set; }

        public int TotalHardCurrencyGrantedFromBonus { get; private set; }

        public List<PlayerItem> ItemsGranted { get; private set; }

        public CollectibleRewardsTable CollectiblesGranted { get; private set; }

        /// <summary>
        /// Returns the quantity of the first item with this reference; GrantCurrency adds at most
        /// one item per currency, so that is the full amount. Yields 0 before GrantCurrency has run
        /// or when that currency's total was not positive.
        /// </summary>
        public long TotalCurrencyGranted(string currency_type)
        {
            for (int i = 0; i < ItemsGranted.Count; i++)
            {
                if (ItemsGranted[i].ItemReference == currency_type)
                {
                    return ItemsGranted[i].Quantity;
                }
            }

            return 0;
        }

        public PlayerCollectible GetCollectibleForQuestion(Question question)
        {
            if (!rewardAmounts.DropsCollectibles() || question == null)
            {
                return null;
            }

            return new PlayerCollectible(question.Subject, rewardAmounts.CollectibleLevel(), rewardAmounts.CollectibleQuantity());
        }

        public void GrantRewardsOnGameEnd(int playerRank, int playerScore, PowerUpBonus activePowerUpBonus)
        {
            GrantXp();
            GrantCurrency(playerRank, playerScore, activePowerUpBonus);
            GrantAllPendingCollectibles(activePowerUpBonus);
        }

        public void GivePendingCollectible(PowerUpPool powerUpPool, Question selectedQuestion)
        {
            if (!rewardAmounts.DropsCollectibles())
            {
                return;
            }

            var level = rewardAmounts.CollectibleLevel();
            var baseQuantity = rewardAmounts.CollectibleQuantity();
            // Extra quantity the collectible multiplier adds on top of the base: base 3 with
            // multiplier 2 gives 3, and multiplier 1 gives 0.
            var extraQuantityFromPowerUp = baseQuantity * (powerUpPool.CollectibleMultiplier - 1);

            // Each subject gets two records, the base drop tagged as from an answered question and
            // the extra tagged with the power-up source and active power-up type, so the sources
            // stay apart in the granted table.
            Action<string> addPendingCollectibles = (subject) =>
            {
                pendingCollectibles.Add(
                    new CollectibleReward(subject, level, baseQuantity, CollectibleGrantSource.AnsweredQuestion, PowerUpType.None));

                pendingCollectibles.Add(
                    new CollectibleReward(subject, level, extraQuantityFromPowerUp, CollectibleGrantSource.PowerUp, powerUpPool.GetActiveType()));
            };

            // This power-up queues drops for every collectible reference, not just the subject of
            // the answered question.
            if (powerUpPool.HasPowerUp(PowerUpType.ReceiveAllCollectibles))
            {
                foreach (var reference in CollectibleStore.AllReferences())
                {
                    addPendingCollectibles(reference);
                }
            }
            else
            {
                // selectedQuestion is read without a null check on this path, so callers must
                // supply one.
                addPendingCollectibles(selectedQuestion.Subject);
            }
        }

        private void GrantAllPendingCollectibles(PowerUpBonus activePowerUpBonus)
        {
            // Rewards come grouped under each collectible; each record is granted on its own, and
            // their quantities are summed to size the bonus.
            var pending = pendingCollectibles.GetRewardsByCollectible();

            foreach (var playerCollectible in pending.Keys)
            {
                int totalGrantedQuantity = 0; 

                foreach (var collectibleToGrant in pending[playerCollectible])
                {
                    totalGrantedQuantity += collectibleToGrant.Quantity;
                    GrantCollectible(collectibleToGrant);
                }

                if (activePowerUpBonus == null)
                {
                    continue;
                }

                // The bonus rounds up: a total of 5 with a bonus multiplier of 0.3 gives 1.5, so 2
                // extra are granted.
                var bonusQuantity = (int)Math.Ceiling(
                    (double)(totalGrantedQuantity * activePowerUpBonus.GetBonusCollectibleMultiplier(rewardAmounts.RewardMultiplier(), playerCollectible.Reference)));

                // A zero result, such as from a multiplier of 0, adds no bonus record.
                if (bonusQuantity > 0)
                {
                    var bonusReward = new CollectibleReward(playerCollectible.Reference, playerCollectible.Level, bonusQuantity, CollectibleGrantSource.PowerUpBonus, PowerUpType.None);
                    GrantCollectible(bonusReward);
                }
            }
        }

        private void GrantCollectible(CollectibleReward collectibleToGrant)
        {
            // Quantity counts collectible units, each worth AwardAmount: 2 units at an award
            // amount of 5 grant 10, and the recorded reward holds that 10 rather than 2.
            int totalReward = collectibleToGrant.Quantity * collectibleToGrant.PlayerCollectible.Collectible.AwardAmount;
            PlayerCollectible playerCollectible = PlayerCollectibleStore.Get(collectibleToGrant.Subject, collectibleToGrant.Level);

            playerCollectible.Grant(totalReward);

            CollectiblesGranted.Add(
                new CollectibleReward(collectibleToGrant.Subject, collectibleToGrant.Level, totalReward, collectibleToGrant.Source, PowerUpType.None));
        }

        private void GrantCurrency(int playerRank, int playerScore, PowerUpBonus activePowerUpBonus)
        {
            // Replaced on each call, so a second grant does not keep the earlier entries in the
            // list.
            ItemsGranted = new List<PlayerItem>();

            float softCurrencyQuantity = rewardAmounts.SoftCurrencyQuantity(playerRank, playerScore);
            float hardCurrencyQuantity = rewardAmounts.HardCurrencyQuantity(playerRank, playerScore);

            if (activePowerUpBonus != null)
            {
                // Bonus amounts are truncated to whole numbers before being added, so 12.9 becomes
                // 12.
                TotalSoftCurrencyGrantedFromBonus = (int)activePowerUpBonus.GetBonusSoftCurrencyAmount(
                    rewardAmounts.RewardMultiplier());
                TotalHardCurrencyGrantedFromBonus = (int)activePowerUpBonus.GetBonusHardCurrencyAmount(
                    rewardAmounts.RewardMultiplier());
            }
            else
            {
                TotalSoftCurrencyGrantedFromBonus = 0;
                TotalHardCurrencyGrantedFromBonus = 0;
            }

            softCurrencyQuantity += TotalSoftCurrencyGrantedFromBonus;
            hardCurrencyQuantity += TotalHardCurrencyGrantedFromBonus;

            // A total of 0 or less adds no item; the float is truncated, so 99.7 grants 99.
            if (softCurrencyQuantity > 0)
            {
                ItemsGranted.Add(new PlayerItem("soft_currency", (int)(softCurrencyQuantity)));
            }

            if (hardCurrencyQuantity > 0)
            {
                ItemsGranted.Add(new PlayerItem("hard_currency", (int)(hardCurrencyQuantity)));
            }

            foreach (var item in ItemsGranted)
            {
                PlayerItemStore.Get(item.ItemReference).Grant(item.Quantity);
            }
        }

        private void GrantXp()
        {
            user.GrantXp(XPForGame);
        }
    }
}
