/*
 * Sends event-game activity to JeopardyLogger. Where other modes pass a stage reference, it passes
 * the event's logging reference, and for clue-level events it adds a clue type that tells
 * themed-pack clues apart from the rest. The stage and Rewards given at construction supply the
 * end-of-game values. The constructor snapshots the player's highest complete collectible tier.
 * EndGame passes that earlier value to the tier-improvement log, then logs stats, rewards,
 * power-up bonus and collectibles.
 */
using Game;
using JeopardyException;
using Model;
using Utilities;

namespace Game
{
	/// <summary>
	/// Logger for event games.
	/// </summary>
	public class EventLogger : BaseLoggerSubscriber, ILogger
	{
		readonly Event evt;

		readonly EventData eventData;
		
		readonly Stage stage;

		readonly Rewards rewards;

		/// <summary>
		/// Highest complete collectible tier as it stood when this logger was built. It is never
		/// refreshed, so a logger created after the game's collectibles were granted would start
		/// from a baseline that already includes them.
		/// </summary>
		int oldHighestCollectibleTier;
		
		public EventLogger(Event evt, Stage stage, Rewards rewards, EventData eventData)
		{
			this.evt = evt;
			this.eventData = eventData;
			this.stage = stage;
			this.oldHighestCollectibleTier = PlayerCollectibleStore.HighestCompleteTier;

			this.rewards = rewards;
		}

		private StageStats StageStats
		{
			get
			{
				return this.stage.Stats;
			}
		}
		
		public void EventPointsGrantedForClue(Logic model, int pointsEarned, AnswerQuestionResult result, string eventReference)
		{
			JeopardyLogger.EventPointsGrantedForClue(model, pointsEarned, LoggingStageReference(), this.GetClueType(result.Category), eventReference);
		}

		public void EventPointsGrantedAtEndOfGame(Logic model, EventPoints points)
		{
			JeopardyLogger.EventPointsGrantedAtEndOfGame(model, points, LoggingStageReference());
		}

		public override void ChargeForGame(GameCost cost)
		{
			JeopardyLogger.EventGameCostCharged(cost, LoggingStageReference(), eventData);
		}

		public override void UsePowerUp(Logic model, PowerUpType usedPowerUp)
		{
			JeopardyLogger.UsePowerUp(model, usedPowerUp, LoggingStageReference(), GetClueType(model.SelectedCategory));
		}

		public override void ChooseClue(Logic model, Category selectedCategory)
		{
			JeopardyLogger.EndClueChoose(model, LoggingStageReference(), GetClueType(model.SelectedCategory));
		}

		public override void AnswerComplete(Logic model, AnswerQuestionResult result)
		{
			JeopardyLogger.AnswerComplete(model, result, LoggingStageReference(), GetClueType(result.Category));
		}

		public override void AnswerTimeout(Logic model, AnswerQuestionResult result)
		{
			JeopardyLogger.AnswerTimeout(model, result, LoggingStageReference(), GetClueType(result.Category));
		}

		public override void AnswerPass(Logic model, AnswerQuestionResult result)
		{
			JeopardyLogger.Pass(model, result, LoggingStageReference(), GetClueType(result.Category));
		}

		public override void EndClueWager(Logic model)
		{
			JeopardyLogger.EndClueWager(model, LoggingStageReference(), GetClueType(model.SelectedCategory));
		}

		public override void EndGame(Logic model)
		{
			JeopardyLogger.CollectibleTierImprovement(oldHighestCollectibleTier);
			JeopardyLogger.EndGame(model, StageStats, LoggingStageReference());
			JeopardyLogger.EndGameRewards(model, rewards.XPForGame, LoggingStageReference(), rewards);
			JeopardyLogger.EndGameBonusReceive(model.PowerUpBonus, LoggingStageReference(), rewards);
			JeopardyLogger.CollectiblesGranted(model, rewards, LoggingStageReference());
		}

		public override void StartGame(Logic model)
		{
			JeopardyLogger.StartGame(model, StageStats, LoggingStageReference(), new LeaderboardStoreHelper("stage_cumulative_earned", this.stage), Parameters.LaunchLocations.Unspecified);			
		}

		/// <summary>
		/// Every logging call in this class uses this value, so entries are keyed by the event
		/// rather than by the stage.
		/// </summary>
		protected override string LoggingStageReference()
		{
			return EventExtensions.LoggingReference(evt);
		}

		/// <summary>
		/// Returns "event_clue" when the category is themed for the stage's pack, and otherwise the
		/// literal string "null", so callers always get a string.
		/// </summary>
		string GetClueType(Category selectedCategory)
		{
			if (selectedCategory.IsThemed(stage.PackReference)) {
				return "event_clue";
			} else {
				return "null";
			}
		}
	}
}
