/*
 * Models forfeiting while answering a challenge: Apply submits the fixed score of -100000 as this
 * player's response to the stored opponent's challenge, and MessageKey names the text to show.
 */
namespace Game {
    public class AcceptChallengeForfeitConsequences : IForfeitConsequences {
        public const int IMPOSSIBLY_NEGATIVE_SCORE = -100000;
        private readonly string opponentFbId;

        public AcceptChallengeForfeitConsequences(string opponentFbId) {
            this.opponentFbId = opponentFbId;
        }

        public string MessageKey {
            get { return "valrovan.exit_during_game.forfeit_challenge_respond"; }
        }

        public void Apply() {
            ChallengeStore.RespondToChallenge(opponentFbId, IMPOSSIBLY_NEGATIVE_SCORE);
        }
    }
}
