/*
 * Gathers what the results animator needs through chained setters: the results data fixed at
 * construction, the views, the top bar and the modal-opening actions. The optional collectible and
 * event progression pairs are set through separate void setters. Both list fields start empty, and
 * a null list passed in becomes a new empty list, so the built data never holds a null list. Build
 * hands the current field values to a new FinalResultsAnimatorData; the lists are passed by
 * reference, not copied.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace View
{
    /// <summary>
    /// Fluent builder of FinalResultsAnimatorData. Collectibles and EventProgression are set only
    /// when the game has them, so they are plain calls.
    /// </summary>
    public class FinalResultsAnimatorDataBuilder
    {
        /// <summary>
        /// Set once by the constructor; no setter replaces it, and a null data passes through to
        /// Build unchanged.
        /// </summary>
        private readonly FinalResultsData finalResultsData;
        private List<Player> playerViews = new List<Player>();
        private TopBar topBar;
        private UnityAction showChallengeResultModalAction;
        private UnityAction<UnityAction> showWinStreakModalAction;
        /// <summary>
        /// Stays false unless ShowReplayButton(true) is called.
        /// </summary>
        private bool showReplayButton;
        private UnityAction<VisibleRankChange, UnityAction> showRankChangeModalAction;
        private UnityAction<UnityAction> showStageMasteryProgressAction;
        private List<FinalResultsCollectible> collectibleViews = new List<FinalResultsCollectible>();
        /// <summary>
        /// With Collectibles never called, the tier keeps its default and the views list stays
        /// empty.
        /// </summary>
        private FinalResultsCollectibleTier collectibleTier;
        /// <summary>
        /// Both stay at their defaults unless EventProgression is called.
        /// </summary>
        private EventProgression eventProgression;
        private EventProgressionAnimator eventProgressionAnimator;

        public FinalResultsAnimatorDataBuilder(FinalResultsData data)
        {
            finalResultsData = data;
        }

        public FinalResultsAnimatorDataBuilder PlayerViews(List<Player> views)
        {
            playerViews = views ?? new List<Player>();
            return this;
        }

        public FinalResultsAnimatorDataBuilder TopBar(TopBar topBar)
        {
            this.topBar = topBar;
            return this;
        }

        public FinalResultsAnimatorDataBuilder ShowChallengeResultModalAction(UnityAction action)
        {
            showChallengeResultModalAction = action;
            return this;
        }

        public FinalResultsAnimatorDataBuilder ShowWinStreakModalAction(UnityAction<UnityAction> action)
        {
            showWinStreakModalAction = action;
            return this;
        }

        public FinalResultsAnimatorDataBuilder ShowReplayButton(bool show)
        {
            showReplayButton = show;
            return this;
        }

        public FinalResultsAnimatorDataBuilder ShowRankChangeModalAction(UnityAction<VisibleRankChange, UnityAction> action)
        {
            showRankChangeModalAction = action;
            return this;
        }

        public FinalResultsAnimatorDataBuilder ShowStageMasteryProgressAction(UnityAction<UnityAction> action)
        {
            showStageMasteryProgressAction = action;
            return this;
        }

        /// <summary>
        /// Views and tier are always replaced as a pair; a null list becomes empty, while the tier
        /// is kept exactly as given.
        /// </summary>
        public void Collectibles(List<FinalResultsCollectible> views, FinalResultsCollectibleTier tier)
        {
            collectibleViews = views ?? new List<FinalResultsCollectible>();
            collectibleTier = tier;
        }

        /// <summary>
        /// Progression and animator are stored together; passing null for both clears any pair set
        /// before.
        /// </summary>
        public void EventProgression(EventProgression progression, EventProgressionAnimator animator)
        {
            eventProgression = progression;
            eventProgressionAnimator = animator;
        }

        public FinalResultsAnimatorData Build()
        {
            // Each call makes a new object, but both lists are shared by reference with this
            // builder and with every earlier result.
            return new FinalResultsAnimatorData
            {
                FinalResultsData = finalResultsData,
                PlayerViews = playerViews,
                TopBar = topBar,
                ShowChallengeResultModalAction = showChallengeResultModalAction,
                ShowWinStreakModalAction = showWinStreakModalAction,
                ShowReplayButton = showReplayButton,
                ShowRankChangeModalAction = showRankChangeModalAction,
                ShowStageMasteryProgressAction = showStageMasteryProgressAction,
                CollectibleViews = collectibleViews,
                CollectibleTier = collectibleTier,
                EventProgression = eventProgression,
                EventProgressionAnimator = eventProgressionAnimator
            };
        }
    }
}
