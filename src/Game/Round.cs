/*
 * Tracks one round's progress and applies the score effect of each answer, timeout or pass to the
 * player. The number of questions is read from settings when the round is created, and each
 * counted action adds one to QuestionsAnswered until RoundIsOver. WagerAmount and the daily double
 * flags are set from outside and read by the answer methods.
 */
using Model;

namespace Game
{
    public class Round
    {
        private readonly int numberOfQuestions;

        public Round(Logic.RoundType roundType)
        {
            RoundType = roundType;
            QuestionsAnswered = 0;
            numberOfQuestions = roundType == Logic.RoundType.FinalJeopardy
                ? SettingsStore.GetInt("questions_per_final_round")
                : SettingsStore.GetInt("questions_per_round");
        }

        public Logic.RoundType RoundType { get; private set; }

        public bool EligibleForDailyDouble
        {
            get { return RoundType != Logic.RoundType.FinalJeopardy && !DailyDoubleUsed; }
        }

        public int QuestionsAnswered { get; private set; }

        public bool DailyDoubleUsed { get; set; }

        public bool InDailyDoubleMode { get; set; }

        public int WagerAmount { get; set; }

        public int QuestionsRemaining
        {
            get { return numberOfQuestions - QuestionsAnswered; }
        }

        public int TotalQuestions
        {
            get { return numberOfQuestions; }
        }

        public AnswerQuestionResultBuilder AnswerQuestion(
            GamePlayer player, Answer answer, bool wait, bool noPenalty = false, bool doubler = false)
        {
            var builder = new AnswerQuestionResultBuilder();
            builder.State(answer.Correct ? Logic.AnswerState.Correct : Logic.AnswerState.Wrong);

            // A wrong answer while waiting scores 0 and is not counted as answered, so the
            // question stays open.
            if (wait && !answer.Correct)
            {
                builder.PointsEarned(0);
                return builder;
            }

            // Example: wager 400 with the doubler and a wrong answer gives -800; with noPenalty it
            // becomes 0, since the clamp runs after doubling.
            var diff = answer.Correct ? WagerAmount : -WagerAmount;

            if (doubler)
            {
                diff *= 2;
            }

            if (diff < 0 && noPenalty)
            {
                diff = 0;
            }

            player.AddToWinnings(diff);
            QuestionsAnswered++;

            builder.PointsEarned(diff);
            return builder;
        }

        public void AnswerQuestionTimeout(GamePlayer player)
        {
            // A timeout costs the wager only in a daily double or final round; elsewhere it just
            // counts the question.
            if (InDailyDoubleMode || RoundType == Logic.RoundType.FinalJeopardy)
            {
                player.AddToWinnings(-WagerAmount);
            }
            QuestionsAnswered++;
        }

        public void PassQuestion()
        {
            if (InDailyDoubleMode || RoundType == Logic.RoundType.FinalJeopardy)
            {
                throw new JeopardyException.InvalidGameActionException("Cannot pass during daily double or final jeopardy.");
            }

            QuestionsAnswered++;
        }

        public bool RoundIsOver()
        {
            // Each counted action adds exactly one, so equality is reached when the last question
            // is counted.
            return QuestionsAnswered == numberOfQuestions;
        }
    }
}
