/*
 * Maps each results-screen moment to a message key string, choosing between a winning and a losing
 * key by whether the player is ranked first. Score is passed to every method but never read here.
 * The two methods for a game that ends after double jeopardy return a fixed defeat key with no
 * rank check.
 */
namespace Game
{
    public class RankfulMessageMaker : IResultsMessageMaker
    {
        private const int HIGH_SCORE_THRESHOLD = 0;
        
        public string AfterJeopardyRound(int playerRank, int playerScore)
        {
            return SwitchOnRank(playerRank, "valrovan.jeopardy.round_summary.winning", "valrovan.jeopardy.round_summary.losing");
        }

        public string AfterDoubleJeopardyGoingToFinal(int playerRank, int playerScore)
        {
            return SwitchOnRank(playerRank, "valrovan.double_jeopardy.round_summary.winning", "valrovan.double_jeopardy.round_summary.losing");
        }
        public string BeforeRewardsAfterDoubleJeopardy(int playerRank, int playerScore)
        {
            return "valrovan.double_jeopardy.defeat.before_results";
        }
        public string BeforeRewardsAfterFinalJeopardy(int playerRank, int playerScore)
        {
            return SwitchOnRank(playerRank, "valrovan.final_jeopardy.victory.before_results", "valrovan.final_jeopardy.defeat.before_results");
        }

        public string VeryEndOfGameAfterDoubleJeopardy(int playerRank, int playerScore)
        {
            return "valrovan.double_jeopardy.defeat.before_results";
        }
        public string VeryEndOfGameAfterFinalJeopardy(int playerRank, int playerScore)
        {
            return SwitchOnRank(playerRank, "valrovan.final_jeopardy.victory.after_results", "valrovan.final_jeopardy.defeat.after_results");
        }

        /// <summary>
        /// Only rank 1 selects the win key; rank 2, 0 or any negative rank selects the lose key.
        /// </summary>
        private string SwitchOnRank(int rank, string win, string lose)
        {
            return rank == 1 ? win : lose;
        }
    }
}
