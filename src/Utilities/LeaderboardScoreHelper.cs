/*
 * Event stages scored on the stage_cumulative_earned leaderboard use event points; every other
 * case, including unknown stages, uses cash.
 */
using System;

namespace Utilities
{
	public static class LeaderboardScoreHelper
	{
		public enum ScoreType
		{
			Cash,
			EventPoints
		};
		
		public static ScoreType ScoreTypeForLeaderboard(String leaderboardType, String stageReference)
		{
			Model.Stage stage = StageStore.Get(stageReference);
			if(stage != null && stage.IsEventStage && leaderboardType == "stage_cumulative_earned")
			{
				return ScoreType.EventPoints;
			}

			return ScoreType.Cash;
		}
	}
}
