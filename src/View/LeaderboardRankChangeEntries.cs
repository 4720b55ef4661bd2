/*
 * Builds the rank-change entry list and hands the resulting before, after and player-overlay
 * entries to the animation component, which Animate then runs.
 */
using UnityEngine;

namespace View
{
    public class LeaderboardRankChangeEntries : MonoBehaviour 
    {
        [SerializeField] private RankChangeEntriesPopulation population;
        [SerializeField] private RankChangeEntriesAnimation animation;

        public void Populate(Model.User user, VisibleRankChange rankChange)
        {
            population.Clear();
            population.Populate(user, rankChange);

            animation.AfterEntry = population.AfterEntry;
            animation.BeforeEntry = population.BeforeEntry;
            animation.OverlayedPlayerEntry = population.OverlayedPlayerEntry;

            // Preparing the animation and backfilling entries are deferred through OnFrameEnd,
            // with Prepare running first.
            this.OnFrameEnd(() =>
            {
                animation.Prepare();
                population.BackfillEntriesIfNeeded();
            });
        }

        public void Animate()
        {
            animation.Animate();
        }

    }
}
