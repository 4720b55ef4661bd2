/*
 * Wraps an event reward together with the quantity actually granted. It exposes the reward's point
 * threshold as its tier, its tier index from EventStore and its reward reference.
 */
using Model;

namespace Game
{
	public class GrantedEventReward
	{
		public readonly int Quantity;

		readonly EventReward reward;

		public GrantedEventReward(EventReward reward, int quantity)
		{
			this.reward = reward;
			this.Quantity = quantity;
		}

		public int RewardTier
		{
			get
			{
				return reward.PointThreshold;
			}
		}
		
		public int RewardTierIndex
		{
			get
			{
				return EventStore.GetTierIndexForReward(reward);
			}
		}

		public string ItemReference
		{
			get
			{
				return reward.RewardReference;
			}
		}
	}
}
