/*
 * Shows stage cards as a vertical carousel with one card in focus, moved by short swipes, arrow
 * keys or direct focus calls. Initialize builds one card per stage model, plus an optional
 * coming-soon placeholder, and stores them in reverse. The card for model index i therefore sits
 * at stageViews[Count - i - 1], while middleIndex counts in model order. Every move first updates
 * each card's state from the current middleIndex, then changes middleIndex and calls
 * afterTransition. Cards report their own removal through DestroyStageView, which reindexes the
 * rest and refocuses a neighbour at frame end.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Utilities;

namespace View
{
    public class Carousel : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField]
        private GameObject carouselCardPrefab;
        [SerializeField]
        private RectTransform cardContainer;
        [SerializeField]
        private GameObject hideableContent;

        /// <summary>
        /// A drag counts as a swipe only if it ends within 400 milliseconds of starting; slower
        /// drags are ignored.
        /// </summary>
        private static readonly TimeSpan SWIPE_DETECTION_TIME = new TimeSpan(0, 0, 0, 0, 400);
        /// <summary>
        /// Static, so setting TransitionTime changes the step delay for every carousel instance,
        /// including the spacing of scheduled unlock sequences.
        /// </summary>
        private static float transitionTime = 0.6f;

        public static float TransitionTime
        {
            set { transitionTime = value; }
            get { return transitionTime; }
        }

        /// <summary>
        /// Maps middleIndex back through the reversed list: with three stages plus a placeholder,
        /// stageViews is [placeholder, s2, s1, s0], and middleIndex 1 gives stageViews[4 - 1 - 1],
        /// the s1 card.
        /// </summary>
        public Stage StageInFocus
        {
            get { return stageViews[stageViews.Count - middleIndex - 1]; }
        }

        /// <summary>
        /// True while any card reports a running tween.
        /// </summary>
        public bool Animating
        {
            get
            {
                foreach (var stage in stageViews)
                {
                    if (stage.Animating)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Bottom and top follow model order: index 0 is the first stage, and Count - 1 is the last
        /// card, which is the placeholder when one exists.
        /// </summary>
        public bool AtBottom
        {
            get { return middleIndex == 0; }
        }

        public bool AtTop
        {
            get { return middleIndex == stageViews.Count - 1; }
        }

        private UnityAction afterTransition;
        private UnityAction<RectTransform> showWinStreakModal;
        private UnityAction<RectTransform, Model.Stage> showMasteryInfo;
        private Func<bool> getParentPanelIsFocused;

        private CarouselCardStatePositions cardStatePositions;
        private CarouselCardStateScales cardStateScales;

        private DateTime touchedDown;
        private float startingVerticalPosition;

        private List<Model.Stage> stageModels;
        private List<Stage> stageViews;

        /// <summary>
        /// The card last visited by ShowRecentlyUnlockedStage; the scheduled unlock callback and
        /// ShowStageContentAfterUnlock read it later.
        /// </summary>
        private Stage stageForUnlock;
        private int middleIndex;

        /// <summary>
        /// While true, FocusOnInitialStage is skipped and ShowStageContentAfterUnlock does nothing.
        /// </summary>
        private bool unlockingStage;
        private bool showComingSoon;

        public void Initialize(List<Model.Stage> stageModels, UnityAction<Model.Stage> viewStageAction, bool unlockingStage, UnityAction afterTransition, UnityAction<RectTransform> showWinStreakModal, UnityAction<RectTransform, Model.Stage> showMasteryInfo, Func<bool> getParentPanelIsFocused, bool comingSoon)
        {
            this.unlockingStage = unlockingStage;
            this.stageViews = new List<Stage>();
            this.stageModels = stageModels;
            this.afterTransition = afterTransition;
            this.showWinStreakModal = showWinStreakModal;
            this.showMasteryInfo = showMasteryInfo;
            this.getParentPanelIsFocused = getParentPanelIsFocused;
            this.showComingSoon = comingSoon;
			
            // The placeholder is generated first so it ends up at stageViews[0], the top of the
            // carousel, with an index equal to the model count.
            if (showComingSoon)
            {
                this.GenerateStageView(this.stageModels.Count, null, viewStageAction);
            }

			// Models are added from last to first, keeping the reversed order that StageInFocus
			// and FocusOnStage rely on.
			for (int i = this.stageModels.Count - 1; i >= 0; i--)
	        {
		        this.GenerateStageView(i, this.stageModels[i], viewStageAction);
	        }

	        // When unlocking, focus is set here from the user's state, which is why
	        // FocusOnInitialStage returns early in that case.
	        if (this.unlockingStage == true)
	        {
	            this.FocusOnStage(StageHelper.StageToFocusAfterUnlockingNewStage(Valrovan.Instance.User));
            }
		}

        /// <summary>
        /// Must run before Initialize for the cards to get these values, because each card receives
        /// copies of the structs when it is generated.
        /// </summary>
        public void InitializeLayout(CarouselCardStatePositions positions, CarouselCardStateScales scales)
        {
            this.cardStatePositions = positions;
            this.cardStateScales = scales;
        }

        public void FocusOnInitialStage(string stageToFocusReference)
        {
            if (unlockingStage) { return; }
            FocusOnStage(stageToFocusReference);
        }

        /// <summary>
        /// Steps the carousel upward from the current middle card, one step per transitionTime,
        /// until it reaches the card with the given reference, then unlocks that card. With
        /// middleIndex 1 and the target at 3, TransitionUp is scheduled at 0 and 0.6 seconds and
        /// the unlock at 1.2 seconds. If no card matches, only the moves are scheduled and
        /// unlockingStage stays true.
        /// </summary>
        public void ShowRecentlyUnlockedStage(string stageReference, UnityAction<Model.Stage> onUnlockComplete)
        {
            this.unlockingStage = true;

	        int waitIteration = 0;
	        for (int i = middleIndex; i < stageViews.Count; i++)
	        {
	            this.stageForUnlock = stageViews[stageViews.Count - i - 1];
	            
	            if (this.stageForUnlock.Reference == stageReference)
	            {
	                // The closure reads the field when it fires, and after the break the field
	                // holds the matched card; unlockingStage is cleared first so later
	                // ShowStageContentAfterUnlock calls are not blocked.
	                this.Schedule(transitionTime*waitIteration, () => {
                        unlockingStage = false;
	                    this.stageForUnlock.Unlock(onUnlockComplete);
	                });

	                break;
	            }

	            this.Schedule(transitionTime * waitIteration, this.TransitionUp);

	            waitIteration++;
	        }
	    }

        public void ShowStageContentAfterUnlock(UnityAction onComplete)
        {
            // Acts only after a scheduled unlock has cleared unlockingStage and a card was
            // recorded.
            if (!unlockingStage && this.stageForUnlock != null)
            {
                this.stageForUnlock.AnimateContentAfterUnlock(onComplete);
            }
        }

        public int GetNumberOfStagesShown()
        {
            // Counts only the cards that are not the coming-soon placeholder.
            return this.stageViews.Filter(stg => !stg.IsComingSoonPlaceholder).Count;
        }

        public void FocusOnStage(string stageReference, bool animate = false)
        {
            // The position in the model list doubles as the card's index from the bottom of the
            // carousel; a reference not in the list gives -1, and the method returns without
            // changes.
            int focusedIndex = stageModels.IndexOf(StageStore.Get(stageReference));

            if (focusedIndex > stageViews.Count - 1)
            {
                return;
            }

            if (focusedIndex < 0)
            {
                return;
            }
            
            // Walks the cards in model order and gives each a state by its distance from the
            // focused one. Equal is Middle, one above or below is Above or Below, and anything
            // farther goes offscreen on its side. Focusing index 2 of five leaves 0
            // OffscreenBelow, 1 Below, 3 Above and 4 OffscreenAbove.
            for (int i = 0; i < stageViews.Count; i++)
            {
                Stage currentView = stageViews[stageViews.Count - i - 1];

                if (i == focusedIndex)
                {
                    middleIndex = i;
                    currentView.SetState(CardState.Middle, animate);
                }
                else if (i == focusedIndex + 1)
                {
                    currentView.SetState(CardState.Above, animate);
                }
                else if (i == focusedIndex - 1)
                {
                    currentView.SetState(CardState.Below, animate);
                }
                else if (i > focusedIndex + 1)
                {
                    currentView.SetState(CardState.OffscreenAbove, animate);
                }
                else if (i < focusedIndex - 1)
                {
                    currentView.SetState(CardState.OffscreenBelow, animate);
                }
            }

            // Called even when nothing animates, so listeners update after every focus change.
            afterTransition();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            touchedDown = SystemTime.Now;
            this.startingVerticalPosition = eventData.position.y;
        }

        public void OnDrag(PointerEventData eventData) { }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Only the release time and height are compared with the start; movement in between is
            // ignored, and a release at the same height does nothing.
            var timedown = SystemTime.Now - touchedDown;
            var endingVerticalPosition = eventData.position.y;

            if (timedown > SWIPE_DETECTION_TIME)
            {
                return;
            }

            // Screen y grows upward, so a finger moving up calls TransitionDown, lowering
            // middleIndex.
            if (endingVerticalPosition > this.startingVerticalPosition)
            {
                this.TransitionDown();
            }
            else if (endingVerticalPosition < this.startingVerticalPosition)
            {
                this.TransitionUp();
            }
        }

        public void TransitionDown()
        {
            if (AtBottom)
            {
                return;
            }

            MasterAudio.FireCustomEvent("carouselChange", Vector3.zero);
            // Each card gets the middle index from before the move, so the decrement has to come
            // after this loop.
            foreach (var stage in stageViews)
            {
                stage.TransitionDown(middleIndex);
            }

            middleIndex--;
            
            afterTransition();
        }

        /// <summary>
        /// Mirror of TransitionDown: returns at the top, and increments middleIndex only after the
        /// cards have seen the old value.
        /// </summary>
        public void TransitionUp()
        {
            if (AtTop)
            {
                return;
            }

            MasterAudio.FireCustomEvent("carouselChange", Vector3.zero);
            foreach (var stage in stageViews)
            {
                stage.TransitionUp(middleIndex);
            }

            middleIndex++;

            afterTransition();
        }

        private void GenerateStageView(int index, Model.Stage stageModel, UnityAction<Model.Stage> viewStageAction)
        {
            var view = Instantiate(carouselCardPrefab);
            view.transform.SetParent(cardContainer, false);
            view.name = stageModel == null ? "Coming Soon" : stageModel.Name;

            var carouselCard = view.GetComponent<Stage>();

            // Every card starts in the OffscreenAbove state and is handed DestroyStageView so it
            // can remove itself from the carousel.
            carouselCard.Initialize(index, CardState.OffscreenAbove, stageModel, cardStatePositions, cardStateScales, viewStageAction, showWinStreakModal, showMasteryInfo, DestroyStageView, getParentPanelIsFocused);

            stageViews.Add(carouselCard);
        }

        private void DestroyStageView(Stage viewStage)
        {
            // The neighbour is chosen before removal, since it is looked up relative to the card
            // being removed.
            var nextStageToFocus = StageToFocusAfterDestroying(viewStage);
            stageViews.Remove(viewStage);
            stageModels.Remove(viewStage.StageModel);

            Destroy(viewStage.gameObject);
            // Indices are rewritten so each again equals Count - position - 1 after the list
            // shrinks.
            UpdateCarouselCardIndices();

            // Refocusing on the chosen neighbour is deferred to frame end and animated.
            this.OnFrameEnd(() => {
                FocusOnStage(nextStageToFocus.StageModel.Reference, true);
            });
        }

        void UpdateCarouselCardIndices()
        {
            for (int i = 0; i < stageViews.Count; i++)
            {
                var count = stageViews.Count;
                stageViews[i].SetIndex((count - i) - 1);
            }
        }

        private Stage StageToFocusAfterDestroying(Stage stageToDestroy)
        {
            // Prefers the next entry in stageViews, which is the stage one lower in model order,
            // and falls back to the previous entry when the removed card is last in the list.
            return stageViews.HasElementAfter(stageToDestroy) ? stageViews.ElementAfter(stageToDestroy) : stageViews.ElementBefore(stageToDestroy);
        }

        private void Update()
        {
            // Arrow keys step the carousel only while UI input is enabled; both keys are checked,
            // so releasing both in one frame moves up then down.
            if (!UIInput.IsEnabled) return;
            if (Input.GetKeyUp(KeyCode.UpArrow)) TransitionUp();
            if (Input.GetKeyUp(KeyCode.DownArrow)) TransitionDown();
        }

        private void OnDestroy()
        {
            this.carouselCardPrefab = null;
        }
    }
}
