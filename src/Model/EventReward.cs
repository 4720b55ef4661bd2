/*
 * One reward tier of an event: it can be claimed once points reach its threshold, and Grant pays
 * out items scaled by a multiplier. Two rewards are equal when they share an event reference and a
 * threshold.
 */
using System;
using RaltaRa.LitJson;

namespace Model {
    public class EventReward {
        [JsonAlias("event_reference", false)]
        public readonly string EventReference;

        [JsonAlias("point_threshold", false)]
        public readonly int PointThreshold;

        [JsonAlias("reward_model", false)]
        public readonly string RewardModel;

        [JsonAlias("reward_reference", false)]
        public readonly string RewardReference;

        [JsonAlias("reward_quantity", false)]
        public readonly float RewardQuantity;

        public EventReward() {
        }

        public EventReward(string eventReference, int pointThreshold, string rewardModel, string rewardReference, float rewardQuantity) {
            EventReference = eventReference;
            PointThreshold = pointThreshold;
            RewardModel = rewardModel;
            RewardReference = rewardReference;
            RewardQuantity = rewardQuantity;
        }

        /// <summary>
        /// Checks for null first, so comparing with null never calls Equals on a null reference.
        /// </summary>
        public static bool operator == (EventReward x, EventReward y) {
            return ReferenceEquals(x, null) ? ReferenceEquals(y, null) : x.Equals(y);
        }

        public static bool operator != (EventReward x, EventReward y) {
            return !(x == y);
        }

        public int MultipliedRewardQuantity(int multiplier) {
            // Rounds down, for example 2.5 * 3 = 7.5 gives 7.
            return (int) Math.Floor((double) (RewardQuantity * multiplier));
        }

        public bool IsClaimable(int points, int lastTierClaimed) {
            // For example, with threshold 100, points 120 and last tier 50, it is claimable. Once
            // the last claimed tier is 100, it no longer is.
            return points >= PointThreshold && PointThreshold > lastTierClaimed;
        }

        public int Grant(int multiplier) {
            // Only item rewards can be granted. Any other model throws.
            if (RewardModel != "Item") {
                throw new InvalidOperationException("The reward model on this event reward was an unexpected type: " + RewardModel);
            }
            var rewardedItem = PlayerItemStore.Get(RewardReference);
            var count = 0;
            if (rewardedItem != null) {
                count = MultipliedRewardQuantity(multiplier);
                rewardedItem.Grant(count);
            }
            // Returns 0 when the item is not found in the store, and nothing is granted in that
            // case.
            return count;
        }

        public override bool Equals(object obj) {
            // A null argument returns false, but a non-null object of another type makes this cast
            // throw.
            var other = (EventReward) obj;
            if (ReferenceEquals(other, null)) {
                return false;
            }
            return other.EventReference == EventReference && other.PointThreshold == PointThreshold;
        }

        public override int GetHashCode() {
            // The hash uses the same two fields as Equals, so rewards that are equal always hash
            // alike.
            return EventReference.GetHashCode() + PointThreshold.GetHashCode();
        }
    }
}
