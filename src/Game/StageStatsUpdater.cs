using Model;

namespace Game
{
    /// <summary>
    /// At the end of a game, adds it to the stage's stats: won or lost, the return to player
    /// (currency won per unit of entry cost), the score and the clues answered correctly.
    /// </summary>
    public class StageStatsUpdater : DefaultModelSubscriber
    {
        private readonly Stage stage;
        private readonly Rewards rewards;
        private readonly GameCost nonZeroCost;

        public StageStatsUpdater(Stage stage, Rewards rewards, GameCost nonZeroCost)
        {
            this.stage = stage;
            this.rewards = rewards;
            this.nonZeroCost = nonZeroCost;
        }

        public override void EndGame(Logic model)
        {
            bool won = model.PlayerWon();
            int score = model.CurrentPlayer.Winnings;
            stage.Stats.Update(won, ReturnToPlayer(), score, CorrectlyAnsweredClues(model));
        }

        /// <summary>
        /// Currency of the cost's kind granted this game over the cost; the rewards are granted at
        /// game end by a subscriber added before this one.
        /// </summary>
        private float ReturnToPlayer()
        {
            if (rewards == null || nonZeroCost.Amount <= 0)
            {
                return 0f;
            }

            return rewards.TotalCurrencyGranted(nonZeroCost.ItemReference) / (float)nonZeroCost.Amount;
        }

        private static int CorrectlyAnsweredClues(Logic model)
        {
            int correct = 0;
            foreach (RoundQuestionAnswerRecord record in model.RoundRecords.Values)
            {
                foreach (Logic.AnswerState state in record.QuestionNumberStates.Values)
                {
                    if (state == Logic.AnswerState.Correct)
                    {
                        correct++;
                    }
                }
            }

            return correct;
        }
    }
}
