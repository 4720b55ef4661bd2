/*
 * Pairs a game player with the AI move computed for them, so per-player turn results travel
 * together.
 */
using Model;

namespace Game {
    public struct AIPlayerMoveResult {
        public readonly GamePlayer Player;
        public readonly RoundAIMove RoundAIMoveResult;

        public AIPlayerMoveResult(GamePlayer player, RoundAIMove roundAIMoveResult) {
            Player = player;
            RoundAIMoveResult = roundAIMoveResult;
        }
    }
}
