/*
 * Drives the AI opponents of a challenge response by replaying the challenger's recorded game.
 * Assign gives each AI player a ChallengePlaybackAI built from the recorded moves and final score.
 * TakePlayerTurns then asks each AI player for its next move, queues the move's score change and
 * collects the results. Human players are skipped in both methods.
 */
using System.Collections.Generic;
using Model;

namespace Game
{
    public class ChallengeRespondAIStrategy : IAIStrategy
    {
        private readonly ChallengeDatum challengeDatum;
        private readonly List<GamePlayer> players;

        public ChallengeRespondAIStrategy (ChallengeDatum challengeDatum, List<GamePlayer> players)
        {
            this.challengeDatum = challengeDatum;
            this.players = players;
        }

        public void Assign() {
            foreach (var player in players) {
                if (!player.AI) continue;

                player.Behaviour = new ChallengePlaybackAI(challengeDatum.Moves, challengeDatum.FinalScore);
            }
        }

        public List<AIPlayerMoveResult> TakePlayerTurns(int[] questionValues, Round currentRound) {
            var playerMoveResults = new List<AIPlayerMoveResult>();
            foreach (var player in players) {
                if (!player.AI) continue;

                // Passes 0 where DefaultAIStrategy passes the highest opponent score.
                var move = player.Behaviour.DoMove(currentRound.RoundType, player.Winnings, questionValues, currentRound.QuestionsRemaining, 0);
                player.QueueWinnings(move.ScoreChange);
                playerMoveResults.Add(new AIPlayerMoveResult(player, move));
            }

            return playerMoveResults;
        }
    }
}
