/*
 * An AI strategy that does nothing: Assign is empty and every turn request returns an empty list
 * of moves.
 */
using System.Collections.Generic;
using Model;

namespace Game {
    public class BlankAIStrategy : IAIStrategy {
        public BlankAIStrategy() {
            // Empty
        }

        public void Assign() {
            // Empty
        }

        public List<AIPlayerMoveResult> TakePlayerTurns(int[] questionValues, Round currentRound) {
            return new List<AIPlayerMoveResult>();
        }
    }
}
