/*
 * Forwards game events from the model to the global JeopardyLogger, tagging each with the stage
 * reference "challenge_friend". Clue-level events also pass ClueType, while the start and end
 * events pass null for their other context arguments, with an unspecified launch location on
 * start.
 */
using Model;

namespace Game
{
    public class SocialChallengeLogger : BaseLoggerSubscriber
    {
        public SocialChallengeLogger()
        {
        }

        /// <summary>
        /// This is the four-letter string "null", not a null reference, so the logger receives a
        /// literal text value.
        /// </summary>
        private string ClueType
        {
            get { return "null"; }
        }

        public override void UsePowerUp(Logic model, PowerUpType usedPowerUp)
        {
            global::JeopardyLogger.UsePowerUp(model, usedPowerUp, LoggingStageReference(), ClueType);
        }

        public override void ChooseClue(Logic model, Category selectedCategory)
        {
            global::JeopardyLogger.EndClueChoose(model, LoggingStageReference(), ClueType);
        }

        public override void AnswerComplete(Logic model, AnswerQuestionResult result)
        {
            global::JeopardyLogger.AnswerComplete(model, result, LoggingStageReference(), ClueType);
        }

        public override void AnswerTimeout(Logic model, AnswerQuestionResult result)
        {
            global::JeopardyLogger.AnswerTimeout(model, result, LoggingStageReference(), ClueType);
        }

        public override void AnswerPass(Logic model, AnswerQuestionResult result)
        {
            global::JeopardyLogger.Pass(model, result, LoggingStageReference(), ClueType);
        }

        public override void EndClueWager(Logic model)
        {
            global::JeopardyLogger.EndClueWager(model, LoggingStageReference(), ClueType);
        }

        public override void EndGame(Logic model)
        {
            global::JeopardyLogger.EndGame(model, null, LoggingStageReference());
        }

        public override void StartGame(Logic model)
        {
            global::JeopardyLogger.StartGame(model, null, LoggingStageReference(), null, Parameters.LaunchLocations.Unspecified);
        }

        /// <summary>
        /// Overrides the base stage reference so every event logged here carries
        /// "challenge_friend".
        /// </summary>
        protected override string LoggingStageReference()
        {
            return "challenge_friend";
        }
    }
}
