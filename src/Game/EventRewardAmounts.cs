/*
 * Event-game reward amounts. XP, the collectible settings and the soft currency multiplier come
 * from the last unlocked stage, while hard currency uses the played stage. Collectible and
 * currency amounts are scaled by the bet tier's reward multiplier.
 */
using Model;
using System;

namespace Game
{
	public class EventRewardAmounts : IRewardAmounts
	{
		protected readonly EventBetTier BetTier;
		
		private readonly Stage playedStage;

		private readonly Stage lastUnlockedStage;
		
		public EventRewardAmounts(EventBetTier betTier, Stage playedStage, Stage lastUnlockedStage)
		{
			this.BetTier = betTier;
            this.playedStage = playedStage;
			this.lastUnlockedStage = lastUnlockedStage;
		}
		
		public float RewardMultiplier()
		{
			return this.lastUnlockedStage.RewardMultiplier;
		}

		public bool DropsCollectibles()
		{
			return this.lastUnlockedStage.DropsCollectibles;
		}

		public int CollectibleLevel()
		{
			return this.lastUnlockedStage.CollectibleLevel;
		}
		
		public int CollectibleQuantity()
		{
			// Never below one: a multiplier of 0.5 on a quantity of 1 truncates to 0 and is raised
			// to 1.
			return Math.Max(1, (int)(this.BetTier.RewardMultiplier * this.lastUnlockedStage.CollectibleQuantity));
		}
		
		public virtual int SoftCurrencyQuantity(int playerRank, int playerScore)
		{
			return CalculateCurrencyAmount("use_highest_unlocked_stage", playerRank, playerScore, this.lastUnlockedStage);
		}
		
		public virtual int HardCurrencyQuantity(int playerRank, int playerScore)
		{
			return CalculateCurrencyAmount("hard_currency", playerRank, playerScore, this.playedStage);
		}
		
		public int XPQuantity()
		{
			return this.lastUnlockedStage.EventXpReward;
		}
		
		private int CalculateCurrencyAmount(string itemReference, int playerRank, int playerScore, Stage multiplierStage)
		{
			// Only first place earns currency, and only the kind that matches the played stage's
			// currency type.
			if (playerRank != 1) {
				return 0;
			}
			
			if (itemReference != this.playedStage.RewardCurrencyType) {
				return 0;
			}
			
			// For example, score 1000 × stage multiplier 1.5 × bet multiplier 2 gives 3000, with
			// fractions truncated.
			float rewardAmount = (float)playerScore * multiplierStage.RewardMultiplier * this.BetTier.RewardMultiplier;
			return (int)rewardAmount;
		}
	}
	
}
