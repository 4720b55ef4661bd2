/*
 * Chooses the game mode from launch Parameters by checking, in fixed priority, for event data, a
 * social challenge, a tournament and challenge recipients, and falls back to journey mode when
 * none is set. Only the first non-null field decides the mode. The stored user and last unlocked
 * stage are passed into the modes that take them.
 */
using Model;

namespace Game
{
    public class ModeFactory
    {
        private readonly User user;
        private readonly Stage lastUnlockedStage;
        private readonly Parameters parameters;

        public ModeFactory(User user, Stage lastUnlockedStage, Parameters parameters)
        {
            this.user = user;
            this.lastUnlockedStage = lastUnlockedStage;
            this.parameters = parameters;
        }

        public IMode Get()
        {
            if (parameters.EventData != null)
            {
                // The event definition is looked up in EventStore by the event data's reference.
                return new EventMode(EventStore.Get(parameters.EventData.Reference), user, parameters.Stage, lastUnlockedStage, parameters.EventData);
            }

            if (parameters.SocialChallengeData != null)
            {
                return new AcceptChallengeMode(parameters.SocialChallengeData, user);
            }

            if (parameters.Tournament != null)
            {
                return new TournamentMode(user, parameters.Stage, parameters.Tournament, parameters.TournamentParticipation);
            }

            if (parameters.ChallengeRecipients != null)
            {
                return new SoloChallengeMode(user, lastUnlockedStage, parameters.Stage, parameters.LaunchLocation, parameters.ChallengeRecipients);
            }


            return new JourneyMode(user, parameters.Stage, lastUnlockedStage, parameters.LaunchLocation);
        }
    }
}
