/*
 * Maps each results-screen moment to a message key string by the player's score rather than rank,
 * so the rank argument is never read. Some moments return a fixed key, and both end-of-game
 * methods share one score-based choice through VeryEndOfGame.
 */
namespace Game
{
    public class RanklessMessageMaker : IResultsMessageMaker
    {
        /// <summary>
        /// A score must exceed this value to count as high; see SwitchOnScore.
        /// </summary>
        private const int HIGH_SCORE_THRESHOLD = 0;

        public string AfterJeopardyRound(int playerRank, int playerScore)
        {
            return SwitchOnScore(playerScore, "valrovan.jeopardy.round_summary.rank_agnostic.high_score", "valrovan.jeopardy.round_summary.rank_agnostic.low_score");
        }

        public string AfterDoubleJeopardyGoingToFinal(int playerRank, int playerScore)
        {
            return "valrovan.double_jeopardy.round_summary.rank_agnostic";
        }

        public string BeforeRewardsAfterDoubleJeopardy(int playerRank, int playerScore)
        {
            return "valrovan.double_jeopardy.low_score.rank_agnostic.before_results";
        }
        public string BeforeRewardsAfterFinalJeopardy(int playerRank, int playerScore)
        {
            return SwitchOnScore(playerScore, "valrovan.final_jeopardy.high_score.rank_agnostic.before_results", "valrovan.final_jeopardy.low_score.rank_agnostic.before_results");
        }

        public string VeryEndOfGameAfterDoubleJeopardy(int playerRank, int playerScore)
        {
            return VeryEndOfGame(playerRank, playerScore);
        }
        public string VeryEndOfGameAfterFinalJeopardy(int playerRank, int playerScore)
        {
            return VeryEndOfGame(playerRank, playerScore);
        }

        /// <summary>
        /// Shared so the end-of-game key is chosen the same way whichever round ended the game.
        /// </summary>
        private string VeryEndOfGame(int playerRank, int playerScore)
        {
            return SwitchOnScore(playerScore, "valrovan.final_jeopardy.rank_agnostic.high_score.after_results", "valrovan.final_jeopardy.rank_agnostic.low_score.after_results");
        }

        /// <summary>
        /// Strict comparison: a score of 200 gives the high key, while 0 or -400 gives the low key.
        /// </summary>
        private string SwitchOnScore(int score, string high, string low)
        {
            return score > HIGH_SCORE_THRESHOLD ? high : low;
        }
    }
}
