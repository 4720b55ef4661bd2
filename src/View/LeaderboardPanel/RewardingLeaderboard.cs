/*
 * Tab content for a reward-paying leaderboard. Initialize stores the LeaderboardStoreHelper and
 * creates the entries list and the top segment. Show activates the tab, fills the entries slowly
 * and logs the visit with the player's entry, which may be null. Each frame, Update checks the
 * board's end date and tells the top segment to switch to its ended state once that date passes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using Model;

namespace View.LeaderboardPanel
{
    public class RewardingLeaderboard : MonoBehaviour, ITabContent
    {
        [SerializeField] private PrefabInstantiator topSegmentPrefabber;
        [SerializeField] private PrefabInstantiator entriesPrefabber;

        private Leaderboards.Entries entries;
        private RewardingTopSegment topSegment;
        private LeaderboardStoreHelper store;

        /// <summary>
        /// Reads store, so Initialize must run before anything asks for the name, such as
        /// Tab.Initialize when the tab is added.
        /// </summary>
        public Translateable Name => new Translateable("leaderboards.tab_heading." + store.LeaderboardType);
        public ScrollRect ScrollRect => entries.ScrollRect;

        public bool HasNotification => false;

        public void Initialize(LeaderboardStoreHelper store, UnityAction<LeaderboardStoreHelper> showRewardsModal)
        {
            this.store = store;
            InstantiatePrefabs();
            topSegment.Initialize(this.store, showRewardsModal);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            entries.ShowSlowly(store, store.LeaderboardType);
            Model.LeaderboardEntry playerEntry = store.GetPlayerEntry();
            JeopardyLogger.VisitedLeaderboard(store.LeaderboardType, playerEntry);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            entries.Hide();
        }

        private void InstantiatePrefabs()
        {
            entries = entriesPrefabber.Instantiate<Leaderboards.Entries>();
            topSegment = topSegmentPrefabber.Instantiate<RewardingTopSegment>();
        }

        private void Update()
        {
            // Update can run before Initialize, and board data may not be loaded yet; both cases
            // wait for a later frame.
            if (store == null) {
                return;
            }
            var data = store.GetData();
            if (data == null) {
                return;
            }
            var endTime = data.Leaderboard.EndDate;
            // EndLeaderboard keeps being called every frame after the end, and the top segment
            // ignores the repeats.
            if (endTime != null && endTime <= SystemTime.Now) {
                topSegment.EndLeaderboard();
            }
        }
    }
}
