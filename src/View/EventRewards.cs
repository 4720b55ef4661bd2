/*
 * Builds one reward view per tier under this transform and records the views in RewardViews. It
 * serves two cases: all tiers for the event room, or a slice of tiers for the final results
 * screen.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;

namespace View {
    public class EventRewards : MonoBehaviour {
        [SerializeField] private EventReward rewardPrefab;

        public List<Model.EventReward> RewardModels { get; private set; }
        public List <EventReward> RewardViews { get; private set; }

        public void Initialize(PlayerEventParticipation participation, List<Model.EventReward> rewards) {
            // Clears previously built children first. Destroy takes effect at the end of the
            // frame, so the old children remain until then.
            foreach (Transform child in transform) {
                Destroy(child.gameObject);
            }
            RewardViews = new List<EventReward>();
            // The icon comes from the first reward's event, so rewards must not be empty.
            var eventIcon = EventStore.Get(rewards[0].EventReference).Icon();

            for (int i = 0; i < rewards.Count; ++i) {
                CreateEventReward(i, rewards.Count, rewards[i], participation.LastTierClaimed, eventIcon);
            }
        }

        public void InitializeForFinalResults(List<Model.EventReward> rewards, int totalPoints, int previousLastTierClaimed) {
            RewardViews = new List<EventReward>();
            var range = StageHelper.RewardRangeForPoints(rewards, totalPoints);
            var eventIcon = EventStore.Get(rewards[0].EventReference).Icon();
            // The range is inclusive at both ends, so First 2 and Second 4 build tiers 2, 3 and 4.
            // Existing children are not cleared on this path.
            for (int i = range.First; i <= range.Second; ++i) {
                CreateEventReward(i, range.Second, rewards[i], previousLastTierClaimed, eventIcon);
            }
        }

        private void CreateEventReward(int index, int max, Model.EventReward reward, int lastTierClaimed, Sprite eventIcon) {
            var eventReward = Instantiate(rewardPrefab);
            eventReward.transform.SetParent(transform, false);
            int multiplier = StageHelper.EventRewardMultiplier(reward, Valrovan.Instance.User.Level);
            eventReward.Initialize(index, reward, lastTierClaimed, multiplier, eventIcon);
            RewardViews.Add(eventReward);
        }
    }
}
