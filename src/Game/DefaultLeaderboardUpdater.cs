/*
 * After a won game, reports the soft currency granted by the rewards to the global rewarding and
 * all-time leaderboards and to the native leaderboard. A loss reports nothing. When AdjustScores
 * calls back with a list of ids, those ids are copied into every parameter set whose type is
 * listed for social rank changes.
 */
using Model;
using Utilities;

namespace Game
{
	public class DefaultLeaderboardUpdater : DefaultModelSubscriber
    {
        private readonly Rewards rewards;
        private readonly User user;

        public DefaultLeaderboardUpdater (Rewards rewards, User user)
		{
            this.rewards = rewards;
            this.user = user;
		}

		public override void EndGame (Logic model)
		{
			if (!model.PlayerWon())
            {
				return;
			}

			long bankedSoftCurrency = rewards.TotalSoftCurrencyGranted;

			var allParams = new System.Collections.Generic.List<LeaderboardAdjustScoreParams>();
			allParams.Add(LeaderboardHelper.GetGlobalRewardingParams(user.Level, bankedSoftCurrency));
			allParams.Add(new AllTimeLeaderboardAdjustScoreParams(bankedSoftCurrency));

			LeaderboardStore.AdjustScores(allParams, (System.Collections.Generic.List<string> idList) => {
				// The callback writes into the same parameter objects that were passed to
				// AdjustScores.
				PopulateFacebookIdsInParameters(allParams, idList);
			});

			NativeLeaderboardManager.ReportScore(bankedSoftCurrency, (bool success) => { });
		}

		/// <summary>
		/// Leaderboard types whose parameters receive the ids from the AdjustScores callback.
		/// </summary>
		private readonly static System.Collections.Generic.HashSet<string> LeaderboardTypesToGetFacebookRankChangesFor = new System.Collections.Generic.HashSet<string>()
		{
			"all_time"
		};

		private void PopulateFacebookIdsInParameters(System.Collections.Generic.List<LeaderboardAdjustScoreParams> allParams, System.Collections.Generic.List<string> idList)
		{
			foreach (var p in allParams)
			{
				// Null entries in the list are skipped.
				if (p != null && LeaderboardTypesToGetFacebookRankChangesFor.Contains(p.LeaderboardType))
				{
					p.FacebookIds = idList.ToArray();
				}
			}
		}
	}
}
