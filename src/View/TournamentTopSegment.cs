/*
 * Header for a tournament leaderboard that creates a rewards segment and hands it the store and
 * the callback that opens the full rewards list.
 */
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace View
{
    public class TournamentTopSegment : MonoBehaviour
    {
        [SerializeField] private PrefabInstantiator rewardsSegmentPrefabber;

        private Leaderboards.RewardsSegment rewards;

        public void Initialize(LeaderboardStoreHelper store, UnityAction<LeaderboardStoreHelper> rewardsButtonAction)
        {
            rewards = rewardsSegmentPrefabber.Instantiate<Leaderboards.RewardsSegment>();
            rewards.Initialize(store, rewardsButtonAction);
        }
    }
}
