/*
 * Shuffle parameters for the final round: the cost is read from settings on each access, and the
 * achievement type and action strings are fixed.
 */
namespace Game
{
	public class FinalJeopardyShuffleParameters : IShuffleParameters
	{
		public int BaseCost
		{
			get
			{
				return SettingsStore.GetInt("final_jeopardy_shuffle_cost");
			}
		}
		
		public string FtueAchievementType
		{
			get
			{
				return "final_jeopardy_shuffle_used";
			}
		}
		
		public string AchievementAction
		{
			get
			{
				return "shuffle_final_jeopardy";
			}
		}
	}
}
