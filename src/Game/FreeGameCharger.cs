/*
 * Charger for games that cost nothing: both costs are zero with an empty item reference, and
 * charging does nothing.
 */
namespace Game
{
	public class FreeGameCharger : IGameCharger
	{
		public GameCost Cost
		{
			get
			{
				var cost = new GameCost(
					0,
					string.Empty
				);
				return cost;
			}
		}
		
		public GameCost NonZeroCost
		{
			get
			{
				return this.Cost;
			}
		}
		
		public void Charge(Model.User user)
		{
			
		}
	}
}
