/*
 * Subscriber that adds event points for each completed answer before the board resets for the next
 * clue. At game end it commits the multiplied total to the player's participation and grants
 * reward tiers, logging each step when a logger was supplied.
 */
namespace Game
{
	public class EventPointUpdater : DefaultModelSubscriber
	{
		readonly Model.User user;
		
		readonly EventPoints points;
		
		readonly EventLogger logger;
		
		public EventPointUpdater(Model.User user, EventLogger logger, EventPoints points)
		{
			this.user = user;
			this.points = points;
			this.logger = logger;
		}

		public override void AnswerCompleteBeforeResetForNextClue(Logic model, Model.AnswerQuestionResult result)
		{
			var pointsEarned = points.AnswerCorrectly(result.Category);
			if (logger != null) {
				logger.EventPointsGrantedForClue(model, pointsEarned, result, points.EventReference);
			}
		}

		public override void EndGame(Logic model)
		{
			points.GrantPointsAndGiveRewards(user.Level);
			if (logger != null) {
				logger.EventPointsGrantedAtEndOfGame(model, points);
			}
		}
	}
}
