/*
 * Holds the opponent id together with the challenge and its datum; all three are set once in the
 * constructor and are read-only afterwards.
 */
using Model;

namespace Game
{
    public class SocialChallengeData
    {
        public readonly Challenge Challenge;
        public readonly ChallengeDatum ChallengeDatum;

        public SocialChallengeData(string opponentId, Challenge challenge, ChallengeDatum challengeDatum)
        {
            OpponentId = opponentId;
            Challenge = challenge;
            ChallengeDatum = challengeDatum;
        }

        public string OpponentId { get; private set; }
    }
}
