/*
 * At the end of an event game, adds the game's event points to the stage's cumulative leaderboard.
 * A win also adds the soft-currency leaderboard parameters and reports to the native leaderboard.
 * Every parameter set goes out in one AdjustScores call, whose id-list callback fills in social
 * ids for the listed leaderboard types.
 */
using System.Collections.Generic;
using Model;
using Utilities;

namespace Game
{
	public class EventLeaderboardUpdater : DefaultModelSubscriber
    {
        private readonly Rewards rewards;
        private readonly Stage stage;
        private readonly EventPoints eventPoints;
        private readonly User user;

		public EventLeaderboardUpdater(Stage stage, Rewards rewards, EventPoints eventPoints, User user) {
            this.stage = stage;
            this.rewards = rewards;
            this.eventPoints = eventPoints;
            this.user = user;
		}

		public override void EndGame (Logic model)
        {
			// The stage cumulative entry is sent whether or not the player won.
			var allParams = new List<LeaderboardAdjustScoreParams>() {
				new StageCumulativeLeaderboardAdjustScoreParams(stage.Reference, eventPoints.PointsWonThisGame)
			};

            if (model.PlayerWon()) {
				long bankedSoftCurrency = rewards.TotalSoftCurrencyGranted;
				allParams.Add(LeaderboardHelper.GetGlobalRewardingParams(user.Level, bankedSoftCurrency));
				allParams.Add(new AllTimeLeaderboardAdjustScoreParams(bankedSoftCurrency));

                NativeLeaderboardManager.ReportScore(bankedSoftCurrency, (bool success) => { });
			}

			// Unlike the default updater, this call runs on losses too, carrying only the stage
			// entry.
			LeaderboardStore.AdjustScores(allParams, (List<string> idList) => {
				PopulateFacebookIdsInParameters(allParams, idList);
			});
		}

		private readonly static HashSet<string> LeaderboardTypesToGetFacebookRankChangesFor = new HashSet<string>()
		{
			"all_time"
		};

		private void PopulateFacebookIdsInParameters(List<LeaderboardAdjustScoreParams> allParams, List<string> idList)
		{
			foreach (var p in allParams)
			{
				if (p != null && LeaderboardTypesToGetFacebookRankChangesFor.Contains(p.LeaderboardType))
				{
					p.FacebookIds = idList.ToArray();
				}
			}
		}
	}
}
