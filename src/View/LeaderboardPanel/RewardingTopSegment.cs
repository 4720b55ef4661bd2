/*
 * Header for a rewarding leaderboard that shows the rewards segment and a countdown to the board's
 * end. Initialize builds the rewards segment and hides the ended label; Update then waits frame by
 * frame for board data and sets the countdown once. EndLeaderboard swaps the countdown for the
 * ended label, but only after initialization and that first data load, and only once.
 */
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace View.LeaderboardPanel
{
    public class RewardingTopSegment : MonoBehaviour
    {
        [SerializeField] private PrefabInstantiator rewardsSegmentPrefabber;
        [SerializeField] private InterpolatedTimeRemaining timeLeft;
        [SerializeField] private GameObject leaderboardEndedLabel;

        /// <summary>
        /// Set once data has been read. From then on Update stops polling and EndLeaderboard is
        /// allowed.
        /// </summary>
        private bool loaded;
        private bool initialized;
        /// <summary>
        /// Initialize does not clear this, so after one end EndLeaderboard stays a no-op for this
        /// component.
        /// </summary>
        private bool ended;

        private LeaderboardStoreHelper store;
        private Leaderboards.RewardsSegment rewardsSegment;
        private UnityAction rewardsButtonAction;

        public void Initialize(LeaderboardStoreHelper store, UnityAction<LeaderboardStoreHelper> rewardsButtonAction)
        {
            this.store = store;
            // Reset so that a reinitialized segment rereads the data for its new store.
            loaded = false;
            rewardsSegment = rewardsSegmentPrefabber.Instantiate<Leaderboards.RewardsSegment>();
            rewardsSegment.Initialize(this.store, rewardsButtonAction);
            leaderboardEndedLabel.SetActive(false);
            initialized = true;
        }

        public void EndLeaderboard()
        {
            if (!initialized || !loaded || ended) {
                return;
            }
            timeLeft.gameObject.SetActive(false);
            leaderboardEndedLabel.SetActive(true);
            ended = true;
        }

        private void Update()
        {
            if (!initialized || loaded) {
                return;
            }
            var data = store.GetData();
            if (data == null) {
                return;
            }
            // A board with no end date gets no countdown.
            if (data.Leaderboard.EndDate.HasValue) {
                InitializeTimeLeft(data.Leaderboard.EndDate.Value);
            }
            loaded = true;
        }

        private void InitializeTimeLeft(System.DateTime endDate)
        {
            timeLeft.Initialize(endDate);
        }
    }
}
