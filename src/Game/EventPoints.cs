/*
 * Tracks one game's event points. AnswerCorrectly adds base points per clue, with themed clues
 * worth their own amount. GrantPointsAndGiveRewards adds the bet-multiplied total to the player's
 * stored participation and grants the newly claimable reward tiers. LastTierClaimed and
 * TotalPointsWon read the store live, so their values change once points are granted.
 */
using Model;
using System;
using System.Collections.Generic;

namespace Game
{
	public class EventPoints
	{
		readonly EventBetTier bet;

		readonly string themedPackReference;
		
		public EventPoints(string eventReference, EventBetTier bet, string themedPackReference)
		{
			this.BasePoints = 0;
			this.EventReference = eventReference;
			this.bet = bet;
			this.themedPackReference = themedPackReference;
		}

		public string EventReference { get; private set; }

		public int BasePoints { get; private set; }

		public Dictionary<int, GrantedEventReward> RewardsGranted { get; private set; }

		public int LastTierClaimed
		{
			get
			{
				return PlayerEventParticipationStore.Get(EventReference).LastTierClaimed;
			}
		}

		public int MultipliedPoints
		{
			get
			{
				return BasePoints * bet.PointMultiplier;
			}
		}
		
		public int PointsWonThisGame
		{
			get
			{
				return MultipliedPoints;
			}
		}
		
		public int TotalPointsWon
		{
			get
			{
				return PlayerEventParticipationStore.Get(EventReference).PointsEarned;
			}
		}
		
		public static int GetMaxEventPointsForStage(Stage stage, EventBetTier tier)
		{
			int questionsPerRound = SettingsStore.GetInt("questions_per_round");
			int roundsPerGame = SettingsStore.GetInt("rounds_per_game");
			int totalQuestions = questionsPerRound * roundsPerGame;
			// Adds one question beyond the regular rounds.
			totalQuestions += 1;
			int nonThemedQuestions = totalQuestions - stage.MaxThemedQuestions;
			int nonThemedQuestionsPoints = nonThemedQuestions * SettingsStore.GetInt("event_points_correct");
			int themedQuestionPoints = stage.MaxThemedQuestions * SettingsStore.GetInt("event_points_themed_correct");
			
			// For example, 30 questions per round over 2 rounds with at most 5 themed gives 61
			// total and 56 non-themed; at 10 and 20 points with multiplier 2, (560 + 100) × 2 =
			// 1320.
			return (nonThemedQuestionsPoints + themedQuestionPoints) * tier.PointMultiplier;
		}

		public int AnswerCorrectly(Category category)
		{
			var basePointsEarned = 0;
			if (category.IsThemed(themedPackReference)) {
				basePointsEarned = EventStore.PointsForThemedQuestion;
			} else {
				basePointsEarned = EventStore.PointsForNonThemedQuestion;
			}
			BasePoints += basePointsEarned;

			// BasePoints keeps the unmultiplied sum, while the caller gets this clue's multiplied
			// value for logging.
			return basePointsEarned * bet.PointMultiplier;
		}

		public void GrantPointsAndGiveRewards(int userLevel)
		{
			var participation = PlayerEventParticipationStore.Get(EventReference);
			participation.AddPointsEarned(MultipliedPoints);

			var rewards = EventStore.GetRewards(EventReference);
			if (rewards == null) { // defensively no rewards
				return;
			}

			RewardsGranted = new Dictionary<int, GrantedEventReward>();
			var lastTierClaimed = participation.LastTierClaimed;
			foreach(var reward in rewards) {
				// Each reward is checked against the stored last tier, which is updated only after
				// the loop. Every claimable tier above the pre-game tier is therefore granted in
				// one pass.
				if (reward.IsClaimable(participation.PointsEarned, participation.LastTierClaimed)) {
					var quantity = reward.Grant(View.StageHelper.EventRewardMultiplier(reward, userLevel));
					lastTierClaimed = Math.Max(lastTierClaimed, reward.PointThreshold);
					// Keyed by threshold, so two claimable rewards that share a threshold make Add
					// throw.
					RewardsGranted.Add(
						reward.PointThreshold,
						new GrantedEventReward(reward, quantity)
					);
				}
			}
			participation.SetLastTierClaimed(lastTierClaimed);
		}
	}
}
