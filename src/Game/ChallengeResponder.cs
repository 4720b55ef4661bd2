/*
 * At game end, reports the player's total winnings back to the opponent whose challenge was
 * answered.
 */
using Model;

namespace Game
{
    public class ChallengeResponder : DefaultModelSubscriber
    {
        private readonly string opponentFbId;

        public ChallengeResponder(string opponentFbId)
        {
            this.opponentFbId = opponentFbId;
        }

        public override void EndGame (Logic model)
        {
            // Without an opponent id there is no challenge to answer, so nothing is sent.
            if (string.IsNullOrEmpty(opponentFbId)) return;

            int finalScore = model.CurrentPlayer.TotalWinnings;
            ChallengeStore.RespondToChallenge(opponentFbId, finalScore);
        }
    }
}
