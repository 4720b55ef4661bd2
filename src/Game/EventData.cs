/*
 * Pairs an event reference with the bet tier chosen for it.
 */
using Model;

namespace Game {
    public class EventData {
        public readonly string Reference;
        public readonly EventBetTier BetTier;

        public EventData(string eventReference, EventBetTier betTier) {
            BetTier = betTier;
            Reference = eventReference;
        }
    }
}
