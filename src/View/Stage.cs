/*
 * Drives one card of the stage carousel. Initialize sorts the card into one of three kinds: a
 * coming-soon placeholder (null model), a special stage tied to an event or tournament, or a
 * journey stage. It then picks the play button and stores the callbacks it was given. Each SetAs
 * override kills running tweens and tweens position and scale toward its state. The matching When
 * override runs at the end and first rechecks CurrentState. The middle state loads resources and
 * fades content in; above, below and offscreen hide content and release resources.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class Stage : CarouselCard
    {
        /// <summary>
        /// Fade time in seconds used by ShowHideableContent when bringing hideableContent to full
        /// alpha.
        /// </summary>
        private const float HIDEABLE_CONTENT_ANIMATION_TIME = 0.2f;
        /// <summary>
        /// Seconds between fading in content after an unlock and calling the onComplete given to
        /// AnimateContentAfterUnlock.
        /// </summary>
        private const float DELAY_AFTER_SHOWING_UNLOCKED_STAGE_CONTENT = 0.2f;

        [SerializeField]
        private Text reference;
        [SerializeField]
        private Shadow referenceShadow;
        [SerializeField]
        private CanvasGroup hideableContent;
        /// <summary>
        /// SetFrameDesaturated reads index 0 as the name text color and index 1 as its shadow
        /// color, so both color arrays need at least two entries.
        /// </summary>
        [SerializeField]
        private Color[] activeTextAndShadowColor;
        [SerializeField]
        private Color[] inactiveTextAndShadowColor;
        [SerializeField]
        private GameObject unlockInfo;
        /// <summary>
        /// Exposed through UnlockInfo. It is shown while the stage is locked and hidden at the
        /// start of Unlock, so only the rest of unlockInfo stays visible during the unlock
        /// sequence.
        /// </summary>
        [SerializeField]
        private GameObject unlockInfoUnlocksAt;
        [SerializeField]
        private Image newContentIcon;
        [SerializeField]
        private Image frame;
        [SerializeField]
        private Material frameDesaturatedMaterial;
        [SerializeField]
        private PayoutAndWinStreakLabel payoutAndWinStreakLabel;
        [SerializeField]
        private ClockWithInfoText eventClock;
        [SerializeField]
        private StageBackground stageBackground;
        [SerializeField]
        private GameObject comingSoonFront;
        [SerializeField]
        private GameObject comingSoonBg;
        [SerializeField]
        private StageAnimator stageAnimator;
        [SerializeField]
        private StageButtons stageButtons;
        [SerializeField]
        private StageMasteryStars masteryStars;
        [SerializeField]
        private JButton masteryInfoButton;

        /// <summary>
        /// Set by Unlock and invoked by HideUnlockInfo, so it stays null until the first Unlock
        /// call.
        /// </summary>
        private UnityAction<Model.Stage> onUnlockAnimationComplete;
        private UnityAction<Model.Stage> playStage;
        private UnityAction<Model.Stage> onFocus;
        private UnityAction<RectTransform> showWinStreakModal;
        /// <summary>
        /// Called from the event clock once the associated event is no longer active, passing this
        /// card.
        /// </summary>
        private UnityAction<Stage> destroyStage;

        /// <summary>
        /// Fixed in Initialize from the model; placeholders count as locked. Unlock does not change
        /// this value.
        /// </summary>
        private bool isUnlocked;
        private JButton playButton;

        /// <summary>
        /// For a special stage with a tournament, only associatedTournament is set; with an active
        /// event instead, only associatedEvent is set. Both stay null for every other card.
        /// </summary>
        private Model.Tournament associatedTournament;
        /// <summary>
        /// Last Active value the tournament clock saw. A difference from the current value triggers
        /// the rebuild in UpdateIfTournamentStateDoesNotMatch.
        /// </summary>
        private bool associatedTournamentPreviouslyActive;
        private Model.Event associatedEvent;
        /// <summary>
        /// Per-state target positions and scales read by every SetAs and When override.
        /// </summary>
        private CarouselCardStatePositions cardStatePositions;
        private CarouselCardStateScales cardStateScales;

        public Model.Stage StageModel { get; private set; }
        public StageEvents Events { get; private set; }
        public string Reference { get; private set; }

        public GameObject UnlockInfo
        {
            get { return unlockInfoUnlocksAt; }
        }

        /// <summary>
        /// A null model marks a coming-soon card. Initialize returns before setting Events and
        /// Reference, and before initializing stageBackground and stageAnimator, so these stay
        /// unset for placeholders.
        /// </summary>
        public bool IsComingSoonPlaceholder
        {
            get
            {
                return StageModel == null;
            }
        }

        /// <summary>
        /// Event and tournament cards are special; all other cards with a model are journey stages.
        /// </summary>
        private bool IsSpecial
        {
            get { return StageModel != null && StageModel.Special; }
        }

        public void Initialize(int index,
                               CardState state,
                               Model.Stage stage,
                               CarouselCardStatePositions cardStatePositions,
                               CarouselCardStateScales cardStateScales,
                               UnityAction<Model.Stage> playAction,
                               UnityAction<RectTransform> showWinStreakModal,
                               UnityAction<RectTransform, Model.Stage> showMasteryInfo,
                               UnityAction<Stage> destroyStage,
                               Func<bool> getParentPanelIsFocused)
        {
            Initialize(index, state);

            StageModel = stage;
            this.cardStatePositions = cardStatePositions;
            this.cardStateScales = cardStateScales;
            this.destroyStage = destroyStage;
            var user = Valrovan.Instance.User;

            // Placeholders have no model to ask, so they count as locked without calling
            // IsUnlocked.
            isUnlocked = IsComingSoonPlaceholder ? false : stage.IsUnlocked(user);

            playStage = playAction;

            // Runs before the per-kind setup because InitializePlayButton reads isUnlocked and
            // StageModel, both assigned just above.
            InitializePlayButton();

            if (IsComingSoonPlaceholder)
            {
                InitializeForComingSoonPlaceholder();
                return;
            }
            else
            {
                if (IsSpecial)
                {
                    InitializeForEventOrTournament();
                }
                else
                {
                    InitializeForJourney(showWinStreakModal, showMasteryInfo);
                }
            }

            Events = new StageEvents();

            stageBackground.Initialize(StageModel, getParentPanelIsFocused);

            Reference = stage.Reference;
            reference.text = stage.Name;

            // Locked cards show the whole unlock info block, including its unlocks-at part;
            // unlocked cards hide the block.
            if (isUnlocked)
            {
                unlockInfo.SetActive(false);
            }
            else
            {
                unlockInfo.SetActive(true);
                unlockInfoUnlocksAt.SetActive(true);
            }

            UpdateNewContentIconState();

            stageAnimator.Initialize(this);

            gameObject.SetActive(true);
        }

        public void ResetAnimator()
        {
            stageAnimator.Reset();
        }

        public void AddFocusedListener(UnityAction<Model.Stage> onFocus)
        {
            this.onFocus = onFocus;
        }
        
        public void Unlock(UnityAction<Model.Stage> onUnlockAnimationComplete)
        {
            // Unlock shows the hideable content and leaves only the plain part of the unlock info
            // visible. It hides the new-content icon and sets the background to static. Special
            // stages finish at once through HideUnlockInfo. Journey stages wait one
            // Carousel.TransitionTime and then start the lock icon animation;
            // StageAnimator.UnlockAnimationEnded leads back to HideUnlockInfo.
            this.onUnlockAnimationComplete = onUnlockAnimationComplete;

            ShowHideableContent();

            unlockInfo.SetActive(true);
            unlockInfoUnlocksAt.SetActive(false);
            newContentIcon.gameObject.SetActive(false);

            stageBackground.AnimateContent(StageBackground.ContentAnimationType.PassiveStatic);

            if (IsSpecial)
            {
                HideUnlockInfo();
            }
            else
            {
                StartCoroutine(Gilbert.Wait(Carousel.TransitionTime, () =>
                {
                    stageAnimator.AnimateUnlock();
                }));
            }
        }

        public void HideUnlockInfo()
        {
            // Ends the unlock sequence. The callback receives the model and is not cleared
            // afterwards, so a second call fires it again.
            unlockInfo.SetActive(false);

            if (onUnlockAnimationComplete != null)
            {
                onUnlockAnimationComplete(StageModel);
            }
        }

        public void AnimateContentAfterFocus()
        {
            // Placeholders have nothing to animate, and a recently unlocked stage is left to
            // AnimateContentAfterUnlock.
            if (StageModel == null || StageModel.RecentlyUnlocked)
            {
                return;
            }

            // Unlocked stages get full animation with the set shown; locked stages animate
            // passively without it.
            stageBackground.AnimateContent(isUnlocked ? StageBackground.ContentAnimationType.FullyAnimated : StageBackground.ContentAnimationType.PassiveAnimating);
        }

        public void AnimateContentAfterUnlock(UnityAction onComplete)
        {
            // Pops in the full content. Its completion callback fades in the hideable content and
            // clears RecentlyUnlocked, so later focus animates normally again. It then schedules
            // onComplete 0.2 seconds later.
            stageBackground.AnimateContent(StageBackground.ContentAnimationType.FullyAnimated, () =>
            {
                ShowHideableContent();

                StageModel.RecentlyUnlocked = false;
                this.Schedule(DELAY_AFTER_SHOWING_UNLOCKED_STAGE_CONTENT, onComplete);
            });
        }

        public void AnimateFlipOver(UnityAction onHalfFlipped)
        {
            stageAnimator.AnimateFlipOver(onHalfFlipped);
            // The flip sound fires as the flip starts, not at its half point.
            DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("eventCardFlip", Vector3.zero, true);
        }

        protected override void WhenOffscreenAbove()
        {
            // Runs when the tween to offscreen-above completes. The state check drops completions
            // from a tween that a later state change has superseded.
            if (CurrentState != CardState.OffscreenAbove)
            {
                return;
            }

            // The card is deactivated before its content is hidden and its resources released.
            // stageBackground checks its own activeSelf, which deactivating this parent does not
            // change, so the unload still runs.
            stageAnimator.Reset();
            gameObject.SetActive(false);

            HideHideableContent(true);
            stageBackground.UnloadResources();

            // Snaps to the exact offscreen values once the tween has ended.
            VerticalPosition = cardStatePositions.OffscreenAbove;
            Scale = cardStateScales.OffscreenAbove;
        }

        protected override void WhenOffscreenBelow()
        {
            // Bottom-edge counterpart of WhenOffscreenAbove, with the same state check.
            if (CurrentState != CardState.OffscreenBelow)
            {
                return;
            }

            stageAnimator.Reset();
            gameObject.SetActive(false);

            HideHideableContent(true);
            stageBackground.UnloadResources();

            VerticalPosition = cardStatePositions.OffscreenBelow;
            Scale = cardStateScales.OffscreenBelow;
        }

        protected override void WhenMiddle()
        {
            if (CurrentState != CardState.Middle)
            {
                return;
            }

            KillCancellableTweens();

            stageAnimator.Reset();

            // onFocus is only assigned by AddFocusedListener.
            onFocus.SafeInvoke(StageModel);

            ShowStageSpecificContent();

            Scale = cardStateScales.Middle;
            VerticalPosition = cardStatePositions.Middle;
            CanvasGroup.alpha = 1;

            // Only the middle card's play button is interactable; WhenAboveOrBelow turns it off
            // again.
            SetPlayButtonInteractable(true);

            stageBackground.LoadBackgroundResources();

            // Locked journey stages load only the background image. The stage-specific set is
            // loaded for unlocked or special stages.
            if (isUnlocked || IsSpecial)
            {
                stageBackground.LoadCurrentStageResources();
            }

            // After a quarter of Carousel.TransitionTime, content fades in only if the card is
            // still in the middle and not in the unlock sequence. During the unlock sequence,
            // AnimateContentAfterUnlock shows the content itself.
            StartCoroutine(Gilbert.Wait(Carousel.TransitionTime / 4, () =>
            {
                if (CurrentState == CardState.Middle)
                {
                    if (StageModel != null && StageModel.RecentlyUnlocked)
                    {
                        return;
                    }

                    ShowHideableContent();
                    AnimateContentAfterFocus();
                }
            }));
        }

        protected override void WhenAbove()
        {
            if (CurrentState != CardState.Above)
            {
                return;
            }

            WhenAboveOrBelow();

            Scale = cardStateScales.Above;
            VerticalPosition = cardStatePositions.Above;
        }

        protected override void WhenBelow()
        {
            if (CurrentState != CardState.Below)
            {
                return;
            }

            WhenAboveOrBelow();

            Scale = cardStateScales.Below;
            VerticalPosition = cardStatePositions.Below;
        }

        protected override void SetAsOffscreenAbove(CarouselDirection direction)
        {
            if (CurrentState != CardState.OffscreenAbove)
            {
                return;
            }

            // A card that was already offscreen above is not animated again. Otherwise alpha fades
            // to 0 while the card moves, and WhenOffscreenAbove deactivates it at the end.
            if (PreviousState == CardState.OffscreenAbove)
            {
                return;
            }

            KillCancellableTweens();

            Cancellable.Add(AnimateAlpha(0, Carousel.TransitionTime));
            AnimatePositionAndScale(cardStatePositions.OffscreenAbove, cardStateScales.OffscreenAbove, WhenOffscreenAbove);
        }

        protected override void SetAsOffscreenBelow(CarouselDirection direction)
        {
            if (CurrentState != CardState.OffscreenBelow)
            {
                return;
            }

            // Same two guards as SetAsOffscreenAbove, for the bottom edge.
            if (PreviousState == CardState.OffscreenBelow)
            {
                return;
            }

            KillCancellableTweens();

            Cancellable.Add(AnimateAlpha(0, Carousel.TransitionTime));
            AnimatePositionAndScale(cardStatePositions.OffscreenBelow, cardStateScales.OffscreenBelow, WhenOffscreenBelow);
        }

        protected override void SetAsMiddle(CarouselDirection direction)
        {
            // Content and resources are prepared before the tween starts, so the card is populated
            // while it moves to the middle. WhenMiddle repeats these steps, and StageBackground's
            // loaded flags make the repeated loads do nothing.
            ShowStageSpecificContent();

            stageBackground.LoadBackgroundResources();

            if (isUnlocked || IsSpecial)
            {
                stageBackground.LoadCurrentStageResources();
            }

            KillCancellableTweens();

            AnimatePositionAndScale(cardStatePositions.Middle, cardStateScales.Middle, WhenMiddle);
        }

        protected override void SetAsAbove(CarouselDirection direction)
        {
            // Cards entering above or below are reactivated at full alpha, because offscreen cards
            // were deactivated and faded to 0.
            gameObject.SetActive(true);
            CanvasGroup.alpha = 1;

            KillCancellableTweens();

            AnimatePositionAndScale(cardStatePositions.Above, cardStateScales.Above, WhenAbove);
        }

        protected override void SetAsBelow(CarouselDirection direction)
        {
            gameObject.SetActive(true);
            CanvasGroup.alpha = 1;

            KillCancellableTweens();

            AnimatePositionAndScale(cardStatePositions.Below, cardStateScales.Below, WhenBelow);
        }

        private void InitializePlayButton()
        {
            // Checks run in this order: a placeholder gets None and a locked stage gets Locked.
            // Journey stages get the most-recently-unlocked button or the plain journey button.
            // Special stages choose by active event first, then by whether the tournament is
            // active. A special stage with neither keeps None.
            var buttonType = StageButtons.ButtonType.None;

            if (IsComingSoonPlaceholder)
            {
                buttonType = StageButtons.ButtonType.None;
            }
            else if (!isUnlocked)
            {
                buttonType = StageButtons.ButtonType.Locked;
            }
            else if (!IsSpecial)
            {
                if (StageModel.IsMostRecentlyUnlockedStage(Valrovan.Instance.User))
                {
                    buttonType = StageButtons.ButtonType.JourneyModeMostRecentlyUnlocked;
                }
                else
                {
                    buttonType = StageButtons.ButtonType.JourneyMode;
                }
            }
            else if (StageModel.ActiveEvent != null)
            {
                buttonType = StageButtons.ButtonType.ActiveEvent;
            }
            else if (StageModel.Tournament != null)
            {
                if (StageModel.Tournament.Active)
                {
                    buttonType = StageButtons.ButtonType.ActiveTournament;
                }
                else
                {
                    buttonType = StageButtons.ButtonType.InactiveTournament;
                }
            }

            InitializePlayButtonForType(buttonType);
        }

        private void InitializePlayButtonForType(StageButtons.ButtonType buttonType)
        {
            // Level requirement and cost are passed as functions, so each is evaluated whenever
            // StageButtons calls it. The cost uses the user's level at that moment.
            playButton = stageButtons.InitializeForType(buttonType,
                                                        () => { return StageModel.LevelRequirement; },
                                                        () => { return StageModel.Cost(Valrovan.Instance.User.Level).Amount; });

            // A null result leaves playButton null, which SetPlayButtonInteractable and
            // ShowHideableContent both check.
            if (playButton == null)
            {
                return;
            }

            // StageModel is read when the button is pressed, not when the action is set.
            playButton.SetAction(() => playStage(StageModel));
        }

        private void InitializeForComingSoonPlaceholder()
        {
            eventClock.gameObject.SetActive(false);
            payoutAndWinStreakLabel.gameObject.SetActive(false);

            comingSoonBg.SetActive(true);
            comingSoonFront.SetActive(true);

            // stageBackground was never initialized for a placeholder, so it has no stage and this
            // call returns without doing anything.
            stageBackground.AnimateContent(StageBackground.ContentAnimationType.Hidden);

            reference.text = string.Empty;

            hideableContent.gameObject.SetActive(false);
            stageBackground.gameObject.SetActive(false);

            SetFrameDesaturated(true);
        }

        private void InitializeMastery(UnityAction<RectTransform, Model.Stage> showMasteryInfo)
        {
            // The mastery button and stars are set up only for unlocked stages eligible for
            // mastery; otherwise both are left untouched.
            if (!StageModel.IsEligibleForStageMastery || !isUnlocked)
            {
                return;
            }

            masteryInfoButton.SetAction(() =>
                                        {
                                            // Each press opens the mastery info anchored at the
                                            // button and then logs the click.
                                            showMasteryInfo(masteryInfoButton.transform as RectTransform, StageModel);

                                            JeopardyLogger.StageMasteryInfoButtonClick(StageModel);
                                        });

            masteryInfoButton.gameObject.SetActive(true);

            masteryStars.Initialize(StageModel.Stats.MasteryTierCompleted, false);
        }

        private void InitializeForJourney(UnityAction<RectTransform> showWinStreakModal, UnityAction<RectTransform, Model.Stage> showMasteryInfo)
        {
            eventClock.gameObject.SetActive(false);

            payoutAndWinStreakLabel.gameObject.SetActive(true);
            payoutAndWinStreakLabel.InitializeWinStreakLabel(showWinStreakModal, Valrovan.Instance.User);

            payoutAndWinStreakLabel.SetWinStreakLabel(Valrovan.Instance.User, StageModel);
            payoutAndWinStreakLabel.SetPayoutLabel(StageModel.MaxCurrencyRewarded(Valrovan.Instance.User));
            payoutAndWinStreakLabel.SetAction(() => playStage(StageModel));

            // Only the most recently unlocked journey stage keeps the active frame and colors;
            // earlier stages are greyed.
            SetFrameDesaturated(IsComingSoonPlaceholder || !StageModel.IsMostRecentlyUnlockedStage(Valrovan.Instance.User));

            InitializeMastery(showMasteryInfo);
        }

        private void InitializeForEventOrTournament()
        {
            payoutAndWinStreakLabel.gameObject.SetActive(false);
            eventClock.gameObject.SetActive(true);

            // A tournament takes precedence over an active event when a model has both.
            if (StageModel.Tournament != null)
            {
                UpdateStageFrameStateForTournaments();

                associatedTournament = StageModel.Tournament;
                associatedEvent = null;
                // Records the starting Active value so the clock provider can detect the first
                // change.
                associatedTournamentPreviouslyActive = associatedTournament.Active;

                InitializeClockForTournament();
            }
            else if (StageModel.ActiveEvent != null)
            {
                SetFrameDesaturated(false);

                associatedTournament = null;
                associatedEvent = StageModel.ActiveEvent;

                InitializeClockForEvent();
            }
        }

        private void InitializeClockForTournament()
        {
            // A tournament that is inactive but whose start has already passed gets no clock. The
            // early return leaves the clock hidden and not ticking.
            if (!associatedTournament.Active &&
                associatedTournament.StartDate < SystemTime.Now)
            {
                eventClock.gameObject.SetActive(false);
                return;
            }

            // Whenever eventClock calls this provider, it first rebuilds the card if Active
            // changed. It then returns the time left to EndDate while active, or to StartDate
            // while waiting. For example, an inactive tournament starting ten minutes from now
            // returns about 10 minutes with the starts-in text. Once Active turns true, the next
            // call rebuilds the card and counts down to EndDate.
            eventClock.Initialize(() =>
            {
                UpdateIfTournamentStateDoesNotMatch(associatedTournament.Active);

                if (associatedTournament.Active)
                {
                    eventClock.SetInfoText("event_stage.ends_in");
                    return associatedTournament.EndDate - SystemTime.Now;
                }
                else
                {
                    eventClock.SetInfoText("event_stage.starts_in");
                    return associatedTournament.StartDate - SystemTime.Now;
                }
            });

            eventClock.StartTicking();
        }

        private void UpdateIfTournamentStateDoesNotMatch(bool associatedTournamentActive)
        {
            // Does nothing until the Active value differs from the last one recorded.
            if (associatedTournamentPreviouslyActive == associatedTournamentActive)
            {
                return;
            }

            associatedTournamentPreviouslyActive = associatedTournamentActive;

            // The button, clock, new-content icon and frame all depend on Active, so all four are
            // rebuilt. The clock is re-initialized from inside its own provider.
            InitializePlayButton();
            InitializeClockForTournament();
            UpdateNewContentIconState();
            UpdateStageFrameStateForTournaments();
        }

        private void InitializeClockForEvent()
        {
            eventClock.Initialize(() =>
            {
                return associatedEvent.Finish - SystemTime.Now;
            },
            () =>
            {
                // Once the event is inactive, the card passes itself to destroyStage and returns
                // true; while the event is active it returns false.
                if (!associatedEvent.Active)
                {
                    destroyStage(this);
                    return true;
                }

                return false;
            });
            eventClock.SetInfoText("event_stage.ends_in");
            eventClock.StartTicking();
        }

        private void SetPlayButtonInteractable(bool interactable)
        {
            if (playButton == null)
            {
                return;
            }

            playButton.Interactable = interactable;
        }

        private void AnimatePositionAndScale(float targetPosition, Vector3 targetScale, UnityAction onComplete = null)
        {
            // Both tweens use Carousel.TransitionTime. onComplete is attached only to the scale
            // tween, and both tweens are tracked in Cancellable.
            Cancellable.Add(new RunningTween(AnimatePosition(targetPosition, Carousel.TransitionTime)));
            Cancellable.Add(new RunningTween(AnimateScale(targetScale, Carousel.TransitionTime, onComplete)));
        }

        private void WhenAboveOrBelow()
        {
            KillCancellableTweens();

            gameObject.SetActive(true);
            CanvasGroup.alpha = 1;

            // Hideable content drops to alpha 0, but the background content stays static rather
            // than hidden. The stage set is released while the background image stays loaded.
            HideHideableContent(false);
            SetPlayButtonInteractable(false);

            stageBackground.LoadBackgroundResources();
            stageBackground.UnloadCurrentStageResources();
        }

        private void SetFrameDesaturated(bool desaturated)
        {
            if (desaturated)
            {
                // Desaturated frames use the grey material and the inactive colors. A null
                // material returns the UI Image to its default material.
                frame.material = frameDesaturatedMaterial;

                reference.color = inactiveTextAndShadowColor[0];
                referenceShadow.effectColor = inactiveTextAndShadowColor[1];
            }
            else
            {
                frame.material = null;

                reference.color = activeTextAndShadowColor[0];
                referenceShadow.effectColor = activeTextAndShadowColor[1];
            }
        }

        private void UpdateStageFrameStateForTournaments()
        {
            // The frame is greyed while the tournament is inactive or the stage is still locked
            // for the user.
            SetFrameDesaturated(!StageModel.Tournament.Active || !StageModel.IsUnlocked(Valrovan.Instance.User));
        }

        private void UpdateNewContentIconState()
        {
            newContentIcon.gameObject.SetActive(StageHelper.ShouldShowNewIconForStage(StageModel, Valrovan.Instance.User));
        }

        /// <summary>
        /// playButton is null for ButtonType.None on special stages, so it is shown only when a
        /// button exists.
        /// </summary>
        private void ShowHideableContent()
        {
            if (IsComingSoonPlaceholder)
            {
                return;
            }

            // The icon animation plays only when StageHelper reports new content for this user.
            if (StageHelper.ShouldShowNewIconForStage(StageModel, Valrovan.Instance.User))
            {
                stageAnimator.AnimateNewContentIcon();
            }

            if (playButton != null)
            {
                playButton.gameObject.SetActive(true);
            }

            // The fade is tracked in Cancellable so a later state change can stop it.
            Cancellable.Add(LeanTween.alphaCanvas(hideableContent, 1, HIDEABLE_CONTENT_ANIMATION_TIME).id);
        }

        private void HideHideableContent(bool includeStageBackground)
        {
            if (IsComingSoonPlaceholder)
            {
                return;
            }

            // Special stages always reset the new-content icon; other stages reset it only when
            // the icon applies.
            if (IsSpecial || StageHelper.ShouldShowNewIconForStage(StageModel, Valrovan.Instance.User))
            {
                stageAnimator.ResetNewContentIcon();
            }

            // Alpha is set directly here, with no fade.
            hideableContent.alpha = 0;

            // Offscreen cards hide the background content entirely, while cards above and below
            // keep it static.
            if (includeStageBackground)
            {
                stageBackground.AnimateContent(StageBackground.ContentAnimationType.Hidden);
            }
            else
            {
                stageBackground.AnimateContent(StageBackground.ContentAnimationType.PassiveStatic);
            }
        }

        private void TweenCanvasGroup(CanvasGroup canvasGroup, float to, float time)
        {
            Cancellable.Add(LeanTween.alphaCanvas(canvasGroup, to, time).setEase(LeanTweenType.easeOutExpo).id);
        }
        
        private void KillCancellableTweens()
        {
            // Cancels every tracked tween and then empties the list, so each state change starts
            // with no leftover tweens.
            if (Cancellable.Count == 0)
            {
                return;
            }

            Cancellable.ForEach(delegate(RunningTween runningTween)
            {
                runningTween.Cancel();
            });

            Cancellable.Clear();
        }

        private void ShowStageSpecificContent()
        {
            gameObject.SetActive(true);
            stageBackground.AnimateContent(StageBackground.ContentAnimationType.PassiveStatic);
        }
    }
}
