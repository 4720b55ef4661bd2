/*
 * Carries what a game launch needs. Each constructor fills a different subset of read-only fields,
 * and ModeFactory picks the mode by which of them is non-null. Fields that are not set stay null,
 * and LaunchLocation stays Unspecified unless the first constructor or a later assignment sets it.
 * The social-challenge constructor derives Stage by looking up the challenge's stage reference in
 * StageStore.
 */
using System.Collections.Generic;
using Model;

namespace Game
{
    public class Parameters
    {
        public enum LaunchLocations { Unspecified, Carousel, Replay, ChallengeMode }

        public readonly SocialChallengeData SocialChallengeData;
        public readonly EventData EventData;
        public readonly Stage Stage;
        public readonly Tournament Tournament;
        public readonly PlayerTournamentParticipation TournamentParticipation;
        public readonly List<string> ChallengeRecipients;

        /// <summary>
        /// This is the only member that can change after construction.
        /// </summary>
        public LaunchLocations LaunchLocation { get; set; }


        public Parameters(Stage stage, LaunchLocations launchLocation)
        {
            Stage = stage;
            LaunchLocation = launchLocation;
        }

        public Parameters(Stage stage, EventData eventData)
        {
            Stage = stage;
            EventData = eventData;
        }

        public Parameters(SocialChallengeData socialChallengeData)
        {
            SocialChallengeData = socialChallengeData;
            Stage = StageStore.Get(socialChallengeData.ChallengeDatum.StageReference);
        }

        public Parameters(Stage stage, Tournament tournament, PlayerTournamentParticipation participation)
        {
            Stage = stage;
            Tournament = tournament;
            TournamentParticipation = participation;
        }

        public Parameters(Stage stageUsedForCostAndRewards, List<string> challengeRecipients)
        {
            // stage is used only for the cost and rewards of challenge mode here
            Stage = stageUsedForCostAndRewards;
            ChallengeRecipients = challengeRecipients;
        }
    }
}
