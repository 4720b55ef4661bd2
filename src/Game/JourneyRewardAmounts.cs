/*
 * Derives journey reward amounts from the played stage. XP, collectible settings and the
 * multiplier come straight from the stage, while currency goes only to first place and only in the
 * stage's reward currency type.
 */
using Model;

namespace Game
{
    public class JourneyRewardAmounts : IRewardAmounts
    {
        private readonly Stage playedStage;

        public JourneyRewardAmounts(Stage playedStage)
        {
            this.playedStage = playedStage;
        }

        public int WinStreakBonusSoftCurrencyGranted { get; private set; }

        public float RewardMultiplier()
        {
            return playedStage.RewardMultiplier;
        }

        public bool DropsCollectibles()
        {
            return playedStage.DropsCollectibles;
        }

        public int CollectibleLevel()
        {
            return playedStage.CollectibleLevel;
        }

        public int CollectibleQuantity()
        {
            return playedStage.CollectibleQuantity;
        }

        public int SoftCurrencyQuantity(int playerRank, int playerScore)
        {
            return CalculateCurrencyAmount("soft_currency", playerRank, playerScore);
        }

        public int HardCurrencyQuantity(int playerRank, int playerScore)
        {
            return CalculateCurrencyAmount("hard_currency", playerRank, playerScore);
        }

        public int XPQuantity()
        {
            return playedStage.XpReward;
        }

        private int CalculateCurrencyAmount(string itemReference, int playerRank, int playerScore)
        {
            // Any rank other than 1 earns no currency, whatever the score.
            if (playerRank != 1)
            {
                return 0;
            }
            // The other currency type always returns 0, so one of the soft and hard quantities is
            // always zero.
            if (itemReference != playedStage.RewardCurrencyType)
            {
                return 0;
            }
            // Example: a score of 1200 with multiplier 1.5 yields 1800; the cast truncates toward
            // zero, so a score of 3 with multiplier 1.25 gives 3.
            return (int)(playerScore * RewardMultiplier());
        }
    }
}
