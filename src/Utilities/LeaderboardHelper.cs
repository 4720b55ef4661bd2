/*
 * Ties wins to the daily leaderboard tournament. It looks up the player's current participation,
 * creates one in a bucket chosen by level when missing, and builds the store helper or score
 * parameters from it. When the daily_leaderboards feature is off, wins use weekly parameters
 * instead.
 */
using System;
using UnityEngine;
using RaltaRa;

namespace Utilities
{
	public static class LeaderboardHelper
	{
		public const string DAILY_LEADERBOARD_TOURNAMENT_REFERENCE = "daily_leaderboard_tournament";

		public static LeaderboardStoreHelper GetDailyLeaderboardStoreHelper()
		{
			Model.Tournament tournament = TournamentStore.Get(DAILY_LEADERBOARD_TOURNAMENT_REFERENCE);
			Model.PlayerTournamentParticipation participation = TournamentHelper.GetCurrentParticipation(
				tournament
			);
				
			if(participation == null)
			{
				String subScore = String.Empty;
				// Without participation, a placeholder is built from the level 1 bucket and the
				// previous iteration rather than through the store's Create.
				Model.PlayerTournamentParticipation placeholderParticipation = new Model.PlayerTournamentParticipation(
					tournament.Reference,
					TournamentStore.GetBucket(tournament.Reference, 1).Reference,
					Model.Tournament.DEFAULT_BUCKET_NUMBER,
					subScore,
					tournament.PreviousIteration
				);
				return new LeaderboardStoreHelper("daily_cumulative_earned", placeholderParticipation, true);
			}

			return new LeaderboardStoreHelper("daily_cumulative_earned", participation, true);
		}

		public static void BucketUserForDailyLeaderboard(int userLevel)
		{
			Model.Tournament tournament = TournamentStore.Get(DAILY_LEADERBOARD_TOURNAMENT_REFERENCE);
			Model.PlayerTournamentParticipation participation = TournamentHelper.GetCurrentParticipation(	
				tournament
			);
				
			// An existing participation is kept, so userLevel picks the bucket only when none
			// exists yet.
			if(participation != null)
			{
				return;
			}

			Model.TournamentBucket bucket = TournamentStore.GetBucket(tournament.Reference, userLevel);
			int bucketNum = Model.Tournament.DEFAULT_BUCKET_NUMBER;
			String subScore = String.Empty;
			participation = PlayerTournamentParticipationStore.Create(
				tournament.Reference,
				bucket.Reference,
				tournament.Iteration,
				bucketNum,
				subScore);
		}

		// called after a winning play to build the params that determine which weekly/daily
		// tournament the play awards points in.
		public static LeaderboardAdjustScoreParams GetGlobalRewardingParams(int userLevel, long softCurrencyWinnings)
		{
			if(Feature.Enabled("daily_leaderboards"))
			{
				// Ensures a participation exists before reading it back; null is returned only if
				// none is found even after that.
				BucketUserForDailyLeaderboard(userLevel);
				
				Model.Tournament tournament = TournamentStore.Get(DAILY_LEADERBOARD_TOURNAMENT_REFERENCE);
				Model.PlayerTournamentParticipation participation = TournamentHelper.GetCurrentParticipation(	
					tournament
				);
				
				if(participation == null)
				{
					return null;
				}
				
				return new DailyLeaderboardAdjustScoreParams(
					participation.TournamentReference,
					participation.TournamentBucketReference,
					softCurrencyWinnings,
					participation.TournamentBucketNumber
				);
			}

			// With the feature off, the weekly parameters carry only the winnings.
			return new WeeklyLeaderboardAdjustScoreParams(softCurrencyWinnings);
		}
	}
}
