using System.Collections.Generic;
using UnityEngine.Events;

namespace View
{
    /// <summary>
    /// What the results animator needs: the game's results, the views it animates and the actions
    /// that open the modals along the way (each takes the step to run when it closes).
    /// </summary>
    public class FinalResultsAnimatorData
    {
        public FinalResultsData FinalResultsData { get; internal set; }
        public List<Player> PlayerViews { get; internal set; }
        public TopBar TopBar { get; internal set; }
        public UnityAction ShowChallengeResultModalAction { get; internal set; }
        public UnityAction<UnityAction> ShowWinStreakModalAction { get; internal set; }
        public bool ShowReplayButton { get; internal set; }
        public UnityAction<VisibleRankChange, UnityAction> ShowRankChangeModalAction { get; internal set; }
        public UnityAction<UnityAction> ShowStageMasteryProgressAction { get; internal set; }
        public List<FinalResultsCollectible> CollectibleViews { get; internal set; }
        public FinalResultsCollectibleTier CollectibleTier { get; internal set; }
        public EventProgression EventProgression { get; internal set; }
        public EventProgressionAnimator EventProgressionAnimator { get; internal set; }
    }
}
