/*
 * Runs the lobby screen: Start wires the panels, modals and callbacks, builds the "lobby" action
 * map that turns queued ActionType entries into panel or modal flows, and subscribes to purchase,
 * data-conflict and avatar-click events. After the screen fade, DeferredStart finishes the top
 * bar, home panel, shop and event banners, queues the startup actions that qualify, and flushes
 * the "lobby" queue. Many handlers pass () => ActionStore.Run("lobby") as a close callback, so
 * closing one queued modal hands control to the next. Starting a stage, event or tournament goes
 * through level and affordability checks before TransitionToScene(SceneId.Game). OnDestroy removes
 * the listeners and handlers that Start registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using Model;
using Opencoding.CommandHandlerSystem;
using Opencoding.Console;
using RaltaRa;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using View;
using View.Events;
using AnalyticsResult = UnityEngine.Analytics.AnalyticsResult;
using Object = System.Object;
using EventType = Model.EventType;
using Purchase = Model.Purchase;
using Stage = Model.Stage;
using MailboxMessage = Model.MailboxMessage;

public class LobbyController : MasterController
{
    /// <summary>
    /// Priorities for the "lobby" action queue, running from refund (12) down to offer (1). The
    /// comment in QueueRefundIfApplicable treats a higher value as coming before lower ones. Start
    /// also compares a GoToPanel action's priority against 2 when it picks the initial panel.
    /// </summary>
    public const int ACTION_PRIORITY_REFUND = 12;
    public const int ACTION_PRIORITY_STAGE_FACT = 11;
    public const int ACTION_PRIORITY_SHOW_EVENT_ROOM = 10;
    public const int ACTION_PRIORITY_SHOW_CHALLENGE_PANEL = 9;
    public const int ACTION_PRIORITY_GOALS_MODAL = 8;
    public const int ACTION_PRIORITY_SHOW_TOURNAMENT_MODAL = 7;
    public const int ACTION_PRIORITY_REVIEW_PROMPT = 6;
    public const int ACTION_PRIORITY_FTUE_FIRST_MONEY_POT_CLAIM = 5;
    public const int ACTION_PRIORITY_FTUE_FIRST_COMPLETE_SET = 4;
    public const int ACTION_PRIORITY_COLLECTIBLE_GATHERER_TIERS = 3;
    public const int ACTION_PRIORITY_SHOW_STORE_PANEL = 2;
    public const int ACTION_PRIORITY_SHOW_OFFER = 1;

    /// <summary>
    /// Seconds after an ad request before the rewarded-ad button is rechecked. This lets the button
    /// that ShowRewardedAd made non-interactable get a CheckAndUpdateState call even when no ad
    /// callback fires.
    /// </summary>
    private const float UPDATE_REWARDED_TV_FAILSAFE_DELAY = 3f;

    [SerializeField] private RenderTextureRendererView renderTextureRendererView;
    [SerializeField] private LobbyModals modals;
    [SerializeField] private RewardsPanel rewardsPanel;
    [SerializeField] private HomePanel homePanel;
    [SerializeField] private ShopPanel shopPanel;
    [SerializeField] private SocialChallengesPanel socialChallengesPanel;
    [SerializeField] private EventsPanel eventsPanel;
    [SerializeField] private PanelView panels;

    /// <summary>
    /// Invoked by ClaimCurrency when there is no server time. Start adds ShowOfflineModal as its
    /// listener and OnDestroy removes it.
    /// </summary>
    private UnityEvent offlineEvent = new OfflineEvent();

    private AuthenticationModalActions authModalActions;
    /// <summary>
    /// Tracks the money-pot tutorial so that TriggerMoneyPotFirstClaim does not start it a second
    /// time while its modal is up. The value is NotStarted when queued, MiddleOf while the modal
    /// shows, and Complete after the claim.
    /// </summary>
    private MoneyPotFTUEState moneyPotFTUEstate;
    /// <summary>
    /// Assigned from homePanel.InitializeMoneyPot in DeferredStart. ClaimCurrency, the money-pot
    /// tutorial and ShowJDBankModal use it, so those need DeferredStart to have run first.
    /// </summary>
    private MoneyPot moneyPot;
    /// <summary>
    /// Created in DeferredStart. Its polling calls UpdateEventBanners whenever timed features
    /// change.
    /// </summary>
    private TimedFeatureHelper timedFeatureHelper;

    /// <summary>
    /// Each back press does one thing, in this order: close the top modal, else collapse the home
    /// stage list, else ask whether to quit. Each early return stops the later steps from also
    /// running.
    /// </summary>
    protected override void HandleBackButtonPressed()
    {
        var hasClosedModal = modals.CloseModalViaBackButton();
        if (hasClosedModal)
        {
            return;
        }
        
        if (homePanel.HideStageList())
        {
            return;
        }
        
        // Application.Quit is only the confirm action of this modal, so declining leaves the app
        // running.
        var modalData = new ModalDataBuilder()
            .Title("are_you_sure")
            .Description("valrovan.confirm_quit")
            .ActionButtonText("confirmation_modal.quit")
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .Build();
        
        modals.ShowConfirmationModal(modalData, Application.Quit);
    }

    protected override void CompletePurchase(Purchase purchase)
    {
        // Pauses the top bar's soft-currency display update before the base class completes the
        // purchase, the same pause ClaimCurrency uses before an animated claim.
        TopBar.PauseSoftCurrencyUpdate();
        base.CompletePurchase(purchase);
    }

    private void Start()
    {
        // Every time we go to the lobby from re-login, we ensure that we
        // are caching the correct set of asset bundles for events.
        // (since we could have finished one in the game, for example)
        EventStore.UpdateAssetBundleStates();

        // Evaluated before the stage list is built, because the stage list receives this flag as
        // an argument.
        var hasStageFactModal = ShouldShowStageFactModal();

        // Both carousels are sorted from the same full stage list. Journey stages go to homePanel
        // and Events stages go to eventsPanel.
        List<Stage> stagesForJourney = StageHelper.SortedStagesForCarousel(StageStore.All(), StageHelper.Carousel.Journey);
        List<Stage> stagesForEvents = StageHelper.SortedStagesForCarousel(StageStore.All(), StageHelper.Carousel.Events);

        homePanel.InitializeUserProfileButton(ShowUserProfileModal);
        homePanel.InitializeStageListSubView(stagesForJourney, ViewStage, hasStageFactModal, ShowWinStreakModal, ShowStageMasteryInfoModal);

        authModalActions = modals.AuthModalActions;
        modals.SetHelpAction(ShowHelpshiftConversation);

        eventsPanel.Initialize(stagesForEvents, ViewStage);
        socialChallengesPanel.Initialize(ShowChallengeHistoryModal, EnterSocialChallenge, ShowSocialChallengePanelOverlayModal,
            ShowFriendPickerModal, () => TryPlayingStage(Valrovan.Instance.CurrentGameParameters.Stage), GetNumberOfModalsOnStack, authModalActions,
            scene => TransitionToScene(scene));

        // If the first queued lobby action is a GoToPanel with a priority above 2, the lobby opens
        // directly on that panel. Its data is cast straight to LobbyPanelName here, unlike
        // GoToPanel, which also accepts strings.
        var initialAction = ActionStore.GetFirstInQueue("lobby");
        if (initialAction.type == ActionType.GoToPanel && initialAction.priority > 2)
        {
            panels.InitialPanelName = (LobbyPanelName) initialAction.data;
        }

        // Sets up the top bar's animator queue, which the QueueShow and Animate calls in
        // DeferredStart play through.
        TopBar.InitializeAnimatorQueue();

        offlineEvent.AddListener(ShowOfflineModal);

        // Lobby Action Queue
        Dictionary<ActionType, UnityAction<object>> actionToShowStorePanel = new Dictionary<ActionType, UnityAction<object>>();
        // The payload may be a LobbyPanelName or a string name, and GoToPanel handles both. The
        // queue runs again after the panel switch completes.
        actionToShowStorePanel.Add(ActionType.GoToPanel, panel => { 
            GoToPanel(panel, () => ActionStore.Run("lobby"));
        });
        actionToShowStorePanel.Add(ActionType.CollectibleFirstCompleteSetAchievement, obj => TriggerCollectibleFirstCompleteSetAchievement());
        actionToShowStorePanel.Add(ActionType.CollectibleGathererTiersUnlock, obj => UnlockAchievementsForGatheredTiers());
        actionToShowStorePanel.Add(ActionType.MoneyPotFirstClaim, obj => TriggerMoneyPotFirstClaim());
        actionToShowStorePanel.Add(ActionType.StageFactModalIfApplicable, obj => TriggerStageFactModalIfApplicable());
        // Uses the LevelUnlock trigger, unlike the lobby's review button (LobbyButton) and the
        // mailbox and achievement flows (Reward, Achievement).
        actionToShowStorePanel.Add(ActionType.ReviewPromptModal, obj => ShowReviewPromptModal(ReviewPromptManager.ShowPromptTrigger.LevelUnlock, () => ActionStore.Run("lobby")));
        actionToShowStorePanel.Add(ActionType.ShowGoalsModal, obj => ShowGoalsModal(() => ActionStore.Run("lobby")));
        actionToShowStorePanel.Add(ActionType.ShowRefundModal, obj => ShowRefundModal());
        actionToShowStorePanel.Add(ActionType.ShowTournamentModal, obj => ShowTournamentModal((Tournament) obj));
        // Focuses the event stage without animation, then opens its room on whichever carousel
        // panel holds it. Closing the room resumes the queue.
        actionToShowStorePanel.Add(ActionType.ShowEventRoomModal, stage =>
        {
            var s = (Stage) stage;
            FocusOnStage(s.Reference, false);
            OpenEventRoom(s, GetPanelForStage(s.Reference), () => ActionStore.Run("lobby"));
        });
        actionToShowStorePanel.Add(ActionType.ShowOfferModal, obj => ShowOfferModal());
        ActionStore.LoadActionMap("lobby", actionToShowStorePanel);

        // Registered under the "lobby" key, which is the same key OnDestroy uses to unregister it.
        IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchaseSuccess, "lobby", RefreshShop);

        // Paired with the unsubscriptions in OnDestroy, so avatar clicks and data-conflict events
        // stop reaching this controller once it is destroyed.
        PlayerProfileManager.OnAvatarClicked += ShowModalFlowForLoadStrangerUserProfile;
        NetworkManager.AddListener("RemoteDataConflict", ShowConflictModal);

        JeopardyLogger.LobbyScreenEnter();
        // The rest of the setup waits in DeferredStart until the screen fade has finished.
        StartCoroutine(DeferredStart());

        // Registers the [CommandHandler] methods at the end of this class as console commands.
        // OnDestroy unregisters them.
        CommandHandlers.RegisterCommandHandlers(this);
    }

    /// <summary>
    /// Passed to the social challenges panel so it can read the modal stack depth when it needs it.
    /// </summary>
    private int GetNumberOfModalsOnStack()
    {
        return modals.NumberOfModalsOnStack;
    }

    /// <summary>
    /// Order matters here. The offer check may queue an action before the final Flush, the goals
    /// are refreshed before the goals-modal check, moneyPot is assigned before
    /// AttachCurrencyListener reads it, and every Queue call comes before
    /// ActionStore.Flush("lobby").
    /// </summary>
    private IEnumerator DeferredStart()
    {
        yield return new WaitForSeconds(FadeScreen.FadeTime);

        CheckForLimitedDeals();
        CheckForFriendCountChange();

        CurrentGoalHelper.UpdateCurrentGoalsAndLog(Valrovan.Instance.User);

        // The first callback shows a click-anywhere modal whose dismissal hides the
        // achievement-title info bubbles. The second hides that modal again.
        rewardsPanel.Initialize(Valrovan.Instance.User, () =>
        {
            modals.ShowClickAnywhereModal(rewardsPanel.HideAchievementTitleButtonInfoBubbles);
        }, modals.HideClickAnywhereModal);

        // Set up callbacks for the top bar
        TopBar.SetHandlers(hardCurrencyPlusButtonAction: GoToStoreToBuyHardCurrency,
                           softCurrencyPlusButtonAction: GoToStoreToBuySoftCurrency,
                           hideClickAnywhereModal: modals.HideClickAnywhereModal,
                           onSoftCurrencyExpandAction: () => ExpandTopBarCurrency(CurrencyHelper.SOFT_CURRENCY),
                           onLevelInfoOpened: () => modals.ShowClickAnywhereModal(TopBar.HideLevelInfoBubble),
                           onHardCurrencyExpandAction: () => ExpandTopBarCurrency(CurrencyHelper.HARD_CURRENCY));

        // Queues the show animation, then plays the queued animations.
        TopBar.QueueShow();
        TopBar.Animate();


        homePanel.InitializeMailboxButton(ShowMailboxModal);
        homePanel.InitializeAchievementsButton(ShowAchievementsModal);
        homePanel.InitializeLeaderboardsButton(ShowLeaderboardsModal);

        moneyPot = homePanel.InitializeMoneyPot(TopBar, () => ShowJDBankModal());
        homePanel.InitializeGoalsButton(() => ShowGoalsModal());
        homePanel.InitializeReviewButton(() => ShowReviewPromptModal(ReviewPromptManager.ShowPromptTrigger.LobbyButton, null));
        homePanel.InitializeWinStreakLabel(ShowWinStreakModal);

        homePanel.InitializeEventBannerTicker();

        homePanel.InitializeRewardedAdButton(ShowRewardedAd);

        moneyPot = homePanel.InitializeMoneyPot(TopBar, () => ShowJDBankModal());

        homePanel.Initialize();

        // The helper polls for timed-feature changes and calls UpdateEventBanners on each one. The
        // direct call fills the banners now instead of waiting for the first poll.
        timedFeatureHelper = new TimedFeatureHelper(this);
        timedFeatureHelper.RegisterCallback(this.UpdateEventBanners);
        timedFeatureHelper.StartPollingForTimedFeatureUpdates();
        UpdateEventBanners();

        // Clicking a product logs it and starts the modal purchase flow. The deal callback skips
        // the modal and calls IAPManager.Purchase through BuyOffer, with "store" as its source.
        shopPanel.Initialize(Valrovan.Instance.User, purchase => {
            JeopardyLogger.StoreProductClick(purchase.Reference);

            modals.BeginPurchaseFlow(purchase);
        }, (purchase) => BuyOffer(purchase, "store"), ShowRewardedAd);

        // Must follow the InitializeMoneyPot calls above, because it does nothing while moneyPot
        // is null.
        AttachCurrencyListener();

        IncentivizedFacebookConnectManager.InitializeMessages(AuthenticationStore.AuthenticatedWithFacebook);

        // Handles a conflict already recorded when the lobby opens. The listener added in Start
        // handles "RemoteDataConflict" events that arrive after it.
        if(RemoteDataStore.Conflict)
        {
            ShowConflictModal();
        }

        // Each Queue method checks its own eligibility, except the gatherer-tiers one. Flush then
        // starts the queue with everything queued so far, including any offer from
        // CheckForLimitedDeals.
        QueueMoneyPotFirstClaim();
        QueueStageFactModalIfApplicable();
        QueueCollectibleFirstCompleteSetAchievement();
        QueueCollectibleGathererTiersUnlock();

        QueueShowGoalsModalIfApplicable();
        QueueRefundIfApplicable();
        ActionStore.Flush("lobby");
    }

    /// <summary>
    /// Refreshes panel visibility only when a full-screen modal was successfully hidden. The state
    /// passes through unchanged in every case.
    /// </summary>
    private ModalState UpdatePanelVisibilityOnModalClose(bool modalIsFullScreen, ModalState modalState)
    {
        if(modalState == ModalState.SuccessfullyHidden && modalIsFullScreen)
        {
            panels.UpdatePanelVisibility();
        }
        return modalState;
    }

    /// <summary>
    /// Without ads available, this shows the unavailable modal and refreshes the button. Otherwise
    /// it logs the click and requests an ad with three callbacks: the first rewards the user, the
    /// second rechecks the button and preloads another ad, and the third shows the unavailable
    /// modal.
    /// </summary>
    private void ShowRewardedAd(RewardedAdButton button)
    {
        if (!AdManager.ShouldShowRewardedAds())
        {
            ShowErrorForRewardedAd(button.UpdateDisplayStatus);
            return;
        }
        
        // Unity's overloaded equality makes a destroyed controller compare equal to null. Ad
        // callbacks and the failsafe timer that arrive after the lobby is gone therefore skip the
        // button update.
        UnityAction callBackAction = () => 
            {
                if(this != null)
                {
                    button.CheckAndUpdateState();
                }
            };

        JeopardyLogger.RewardedAdButtonClick(button.Context);

        AdManager.ShowRewardedAd(() => RewardUserForWatchingAd(callBackAction, button.UpdateDisplayStatus),
            () => { 
                callBackAction();
                AdManager.LoadRewardedAd(callBackAction); 
            },
            () => ShowErrorForRewardedAd(button.UpdateDisplayStatus)
        );

        // Blocks repeated taps until a callback or the failsafe below rechecks the button.
        button.SetInteractable(false);
        
        this.Schedule(UPDATE_REWARDED_TV_FAILSAFE_DELAY, callBackAction);
    }

    /// <summary>
    /// onComplete runs as soon as the modal is shown, not when it is dismissed.
    /// </summary>
    private void ShowErrorForRewardedAd(UnityAction onComplete)
    {
        var modalData = new ModalDataBuilder()
            .Title("rewarded_ads.ad_unavailable.title")
            .Description("rewarded_ads.ad_unavailable.description")
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .Build();

        modals.ShowInformationModal(modalData);
        onComplete();
    }

    private void RewardUserForWatchingAd(UnityAction onAdLoad, UnityAction onClaim)
    {
        JeopardyLogger.RewardedAdComplete(AdsContext.Store);

        // The reward is the setting's fraction times the level-1 cost of the first non-special
        // stage, truncated by the int cast. For example, 0.335 × 100 = 33.5 gives 33.
        var rewardedAmount = (int) (SettingsStore.GetFloat("rewarded_ads.percent_of_first_stage_cost_to_reward") * StageStore.FirstNonSpecialStage().Cost(1).Amount);

        // Starts loading the next ad before the reward modal appears. onAdLoad is the button
        // recheck passed in by ShowRewardedAd.
        AdManager.LoadRewardedAd(onAdLoad);

        // Wait until the end of the frame to show the modal. This is because
        // we can show the prompt to download another video immediately afterwards,
        // which does not allow us to show the downloaded prompt right way.
        this.OnFrameEnd(() =>
        {
            modals.ShowRewardedAdModal(Valrovan.Instance.User, rewardedAmount, TopBar, () =>
            {
                // ShowRewardedAd passes the button's UpdateDisplayStatus here, so the button
                // refreshes after the reward is claimed.
                onClaim();
            });
        });
    }

    /// <summary>
    /// Rebuilds the whole banner list on every call and replaces the ticker's banners. Both startup
    /// and timedFeatureHelper call it.
    /// </summary>
    private void UpdateEventBanners()
    {
        var eventData = GetEventBannerData();

        homePanel.UpdateEventBannerTickerBanners(eventData);
    }

    /// <summary>
    /// Tournament banners come first in the list, then stage-event banners.
    /// </summary>
    private List<EventBannerData> GetEventBannerData()
    {
        var eventData = new List<EventBannerData>();
        eventData.AddRange(GetEventBannerDataForTournaments());
        eventData.AddRange(GetEventBannerDataForStageEvents());

        return eventData;
    }

    /// <summary>
    /// Builds one banner for each active tournament whose Reference matches a stage. A tournament
    /// is locked only when its requirement exceeds the user's level: with requirement 10, level 9
    /// is locked and level 10 is not. Locked banners open the locked modal with the ticker
    /// highlighted, and unlocked ones focus the stage with animation and log the click.
    /// </summary>
    private List<EventBannerData> GetEventBannerDataForTournaments()
    {
        var tournamentEventData = new List<EventBannerData>();
        int userLevel = Valrovan.Instance.User.Level;
        foreach (var tournament in TournamentStore.All())
        {
            // The stage lookup matters because the unlocked action focuses the tournament's
            // Reference as a stage through GetPanelForStage.
            if (!tournament.Active || StageStore.Get(tournament.Reference) == null)
            {
                continue;
            }
            bool locked = tournament.LevelRequirement > userLevel;

            Translateable tournamentLockedTitle = new Translateable("locked_modal.event_locked");
            // Both texts are built for every tournament, but only the locked action uses them.
            Translateable tournamentLockedDescription = new Translateable("game.level_up_next_stage", tournament.LevelRequirement, tournament.Name().Translate());

            UnityAction action = null;
            if (locked)
            {
                action = () => ShowGameLockedModalFromBannerTicker(tournamentLockedTitle, tournamentLockedDescription);
            }
            else
            {
                var stageReference = tournament.Reference;
                action = () =>
                {
                    FocusOnStage(stageReference, true);
                    JeopardyLogger.LobbyEventBannerClick(tournament.LoggingReference());
                };
            }

            var tournamentBannerData = new EventBannerData(tournament.Banner(), locked, tournament.LevelRequirement, tournament.Name(), tournament, action);
            tournamentEventData.Add(tournamentBannerData);
        }

        return tournamentEventData;
    }

    /// <summary>
    /// Builds one banner for each active "Stage" event, with the same lock rule as tournaments. It
    /// reads the user's level on each iteration.
    /// </summary>
    private List<EventBannerData> GetEventBannerDataForStageEvents()
    {
        var events = new List<EventBannerData>();
        var activeStageEvents = EventStore.GetActive("Stage");
        foreach (var stageEvent in activeStageEvents)
        {
            var stage = stageEvent.Stage;
            bool locked = stage.LevelRequirement > Valrovan.Instance.User.Level;

            var eventLockedTitle = new Translateable("event.locked");
            var eventLockedDescription = new Translateable("game.level_up_next_stage", stage.LevelRequirement, stage.Name);

            UnityAction action = null;
            if (locked)
            {
                action = () => ShowGameLockedModalFromBannerTicker(eventLockedTitle, eventLockedDescription);
            }
            else
            {
                // Since C# 5 each foreach iteration has its own variables, so each banner's lambda
                // captures its own stage and stageEvent.
                action = () =>
                {
                    FocusOnStage(stage.Reference, true);
                    JeopardyLogger.LobbyEventBannerClick(stageEvent.LoggingReference());
                };
            }

            // The banner title comes from the stage's LangKey rather than from the event.
            EventBannerData bannerData = new EventBannerData(stage.EventBanner(), locked, stage.LevelRequirement, new Translateable(stage.LangKey), stageEvent, action);
            events.Add(bannerData);
        }

        return events;
    }

    /// <summary>
    /// Prepares the stage's carousel panel, switches to it, and only focuses the stage in the
    /// selection's completion callback, once the panel is the selected one.
    /// </summary>
    private void FocusOnStage(string stageReference, bool animate)
    {
        var panel = GetPanelForStage(stageReference);

        panel.PrepareToFocusOnStage();

        panels.SelectPanelByName(panel.GetName(), null, () =>
        {
            panel.FocusOnStage(stageReference, animate);
        });
    }

    private ICarouselPanel GetPanelForStage(string stageReference)
    {
        // StageHelper decides whether the stage sits in the Journey or the Events carousel, and
        // PanelForCarousel maps that carousel to homePanel or eventsPanel.
        return StageHelper.CarouselForStage(StageStore.All(), StageStore.Get(stageReference))
            .PanelForCarousel(homePanel, eventsPanel);
    }

    /// <summary>
    /// Expands one currency bar and contracts it either after SecondsToContractAfter, counted from
    /// when the expansion finishes, or on a tap anywhere, whichever comes first. The shared closing
    /// flag lets only the first path contract. For example, a tap at 1s with a 3s timer contracts
    /// on the tap, and the timer then returns early.
    /// </summary>
    private void ExpandTopBarCurrency(string itemReference)
    {
        var closing = false;
        var seconds = TopBar.SecondsToContractAfter(itemReference);
        TopBar.Expand(itemReference, () =>
        {
            this.Schedule(seconds, () =>
            {
                if (closing)
                {
                    return;
                }
                closing = true;
                // Only the timer path hides the click-anywhere modal, which is still open because
                // no tap dismissed it.
                TopBar.Contract(itemReference, modals.HideClickAnywhereModal);
                TopBar.Animate();
            });
        });

        // Plays the expansion that TopBar.Expand queued.
        TopBar.Animate();

        modals.ShowClickAnywhereModal(() =>
        {
            if(closing)
            {
                return;
            }
            closing = true;
            TopBar.Contract(itemReference);
            TopBar.Animate();
        });
    }

    private void QueueMoneyPotFirstClaim()
    {
        if (!AchievementHelper.EligibleForMoneyPotFirstClaim())
        {
            return;
        }

        // Resets the tutorial state along with queuing. TriggerMoneyPotFirstClaim checks
        // eligibility again when the action runs.
        moneyPotFTUEstate = MoneyPotFTUEState.NotStarted;

        ActionStore.Queue("lobby", ActionType.MoneyPotFirstClaim, ACTION_PRIORITY_FTUE_FIRST_MONEY_POT_CLAIM);
    }

    private void QueueCollectibleFirstCompleteSetAchievement()
    {
        if (!AchievementHelper.EligibleForCollectibleFirstCompleteSet())
        {
            return;
        }

        ActionStore.Queue("lobby", ActionType.CollectibleFirstCompleteSetAchievement, ACTION_PRIORITY_FTUE_FIRST_COMPLETE_SET);
    }

    private void QueueCollectibleGathererTiersUnlock()
    {
        // Queued with no eligibility check. Its handler checks each tier itself and always ends by
        // opening the bank or by resuming the queue.
        ActionStore.Queue("lobby", ActionType.CollectibleGathererTiersUnlock, ACTION_PRIORITY_COLLECTIBLE_GATHERER_TIERS);
    }

    private void QueueShowGoalsModalIfApplicable()
    {
        if (!CurrentGoalHelper.ShouldShowDailyGoalModalInLobby(Valrovan.Instance.User))
        {
            return;
        }

        ActionStore.Queue("lobby", ActionType.ShowGoalsModal, ACTION_PRIORITY_GOALS_MODAL);
    }

    /// <summary>
    /// With nothing pending, this only resets the refund state. Otherwise it logs the banked soft
    /// and hard amounts with the stored game id, reimburses, resets, and queues a modal that only
    /// informs the user, since the reimbursement is already applied by then. The amounts are read
    /// for logging before Reimburse and Reset run.
    /// </summary>
    private void QueueRefundIfApplicable()
    {
        if(!RefundManager.HasPendingReimbursement())
        {
            RefundManager.Reset();
            return;
        }
        var gameId = UnityEngine.PlayerPrefs.GetString("game_id");
        JeopardyLogger.Refund(CurrencyHelper.SOFT_CURRENCY, RefundManager.BankedSoftCurrency(), gameId);
        JeopardyLogger.Refund(CurrencyHelper.HARD_CURRENCY, RefundManager.BankedHardCurrency(), gameId);
        RefundManager.Reimburse();
        RefundManager.Reset();

        // Queue it up as above sale-items, reward-panel, and review-prompt
        ActionStore.Queue("lobby", ActionType.ShowRefundModal, ACTION_PRIORITY_REFUND);
    }
    private void QueueStageFactModalIfApplicable()
    {
        // Uses the same eligibility test that Start used for the stage list flag. The handler
        // evaluates it again when it runs.
        if (!ShouldShowStageFactModal())
        {
            return;
        }

        ActionStore.Queue("lobby", ActionType.StageFactModalIfApplicable, ACTION_PRIORITY_STAGE_FACT);
    }

    void OnApplicationPause(bool paused)
    {
        if(paused)
        {
            return;
        }
    }

    private void CheckForLimitedDeals()
    {
        // When the "lobby" trigger activates an offer, ShowOfferModal later reads it from
        // OfferManager.LastActiveOffer.
        if (OfferManager.Trigger("lobby", Valrovan.Instance.User))
        {
            ActionStore.Queue("lobby", ActionType.ShowOfferModal, ACTION_PRIORITY_SHOW_OFFER);
        }
    }

    /// <summary>
    /// Only runs for fully authorized Facebook users. It fetches the current friend count and
    /// compares it with the previous count that FriendTracker builds from the invite rewards,
    /// logging any increase (previous 3, new 5 logs 2). It then logs each reward that
    /// SendRewardsIfAny unlocks. A null result or a failed fetch does nothing.
    /// </summary>
    private void CheckForFriendCountChange()
    {
        if(FacebookHelper.GetAuthStatus() != FacebookAuthStatus.FullyAuthorized)
        {
            // we are only getting info from fb when authenticated on FB
            return;
        }

        AuthenticatedUserSocialDataManager.FetchFbFriendsCount(newFriendCount =>
        {
            FriendTracker friendTracker = new FriendTracker(InviteRewardStore.All());

            if(newFriendCount > friendTracker.PreviousFriendCount)
            {
                JeopardyLogger.FacebookInviteProgress(newFriendCount - friendTracker.PreviousFriendCount);
            }
            var rewardsUnlocked = friendTracker.SendRewardsIfAny(newFriendCount);
            if(null != rewardsUnlocked)
            {
                foreach(var rewardUnlocked in rewardsUnlocked)
                {
                    JeopardyLogger.FacebookInviteComplete(rewardUnlocked.RewardReference);
                }
            }
        }, failMsg => { /* No action. */ }, null);
    }

    /// <summary>
    /// Clears the callbacks, listeners and console commands that this lobby's registrations left
    /// behind, so none of them reach the destroyed controller.
    /// </summary>
    private void OnDestroy()
    {
        MailboxMessageStore.UnregisterCallback(MailboxMessage.MessageTypes.Iap, "lobby");
        MailboxMessageStore.UnregisterCallback(MailboxMessage.MessageTypes.SoftCurrencyPurchase, "lobby");
        IAPManager.Instance.UnregisterCallback(Utilities.IAPCallbackType.OnStartValidate, "lobby");
        IAPManager.Instance.UnregisterCallback(Utilities.IAPCallbackType.OnPurchaseFailure, "lobby");
        IAPManager.Instance.UnregisterCallback(Utilities.IAPCallbackType.OnPurchaseValidationFailure, "lobby");
        IAPManager.Instance.UnregisterCallback(Utilities.IAPCallbackType.OnPurchasesDisabled, "lobby");
        IAPManager.Instance.UnregisterCallback(Utilities.IAPCallbackType.OnPurchaseSuccess, "lobby");

        NetworkManager.RemoveListener("RemoteDataConflict", ShowConflictModal);

        PlayerProfileManager.OnAvatarClicked -= ShowModalFlowForLoadStrangerUserProfile;

        AdManager.ClearRewardedLoadCallback();

        offlineEvent.RemoveListener(ShowOfflineModal);

        UnRegisterStrangerProfileFetchHandlers();

        CommandHandlers.UnregisterCommandHandlers(this);

        // Drops the actions held by ActionStore, including the "lobby" map whose handlers close
        // over this controller.
        ActionStore.RemoveAllActions();
    }

    /// <summary>
    /// The optional parameter lets the method serve as the network listener and also be called
    /// directly from DeferredStart. Each choice goes through its own confirmation modal before
    /// acting.
    /// </summary>
    private void ShowConflictModal(NetworkDataEvent networkDataEvent = null)
    {
        JeopardyLogger.OfflineConflictModalAppear();
        modals.ShowRemoteDataConflictModal(Valrovan.Instance.User,
            () =>
            {
                JeopardyLogger.OfflineConflictModalKeepCurrent();
                ShowOfflineConflictKeepCurrentConfirmationModal(DataConflictKeepDevice);
            },
            () =>
            {
                JeopardyLogger.OfflineConflictModalKeepOther();
                ShowOfflineConflictKeepOtherConfirmationModal(DataConflictKeepOther);
            });
    }

    /// <summary>
    /// Keeping the device data closes the conflict modal and uploads the local data.
    /// </summary>
    private void DataConflictKeepDevice()
    {
        modals.CloseDataConflictModal();

        RemoteDataStore.UploadData(true);
    }

    /// <summary>
    /// Keeping the other data applies the download, reloads the instance, and reloads the lobby
    /// scene so every view rebuilds from the new data.
    /// </summary>
    private void DataConflictKeepOther()
    {
        RemoteDataStore.ApplyDownloadData(true);
        Valrovan.Instance.ForceReload();

        TransitionToScene(SceneId.Lobby);
    }

    //Leads to Store - soft currency or hard currency
    private void GoToStoreToBuySoftCurrency()
    {
        CloseModalsAndGoToStore(CurrencyHelper.SOFT_CURRENCY);
        JeopardyLogger.SoftCurrencyPlusButtonClicked();
    }

    private void GoToStoreToBuyHardCurrency()
    {
        CloseModalsAndGoToStore(CurrencyHelper.HARD_CURRENCY);
        JeopardyLogger.HardCurrencyPlusButtonClicked();
    }

    /// <summary>
    /// Closes every modal first, so the store panel and the scroll to the currency section are not
    /// left behind an open modal.
    /// </summary>
    private void CloseModalsAndGoToStore(string section)
    {
        modals.CloseAll();
        panels.SelectPanelByName(LobbyPanelName.Store);
        shopPanel.ScrollTo(section);
    }

    /// <summary>
    /// Without server time, this only shows the offline modal. Otherwise it pauses the
    /// soft-currency display and claims the pot. A nonzero amount is logged, animated into the top
    /// bar with onAnimationComplete, and plays the "moneyPot" audio event. A zero amount undoes the
    /// pause right away, because no animation runs.
    /// </summary>
    private void ClaimCurrency(UnityAction onAnimationComplete = null)
    {

        if (!Valrovan.HasServerTime)
        {
            offlineEvent.Invoke();
        }
        else
        {
            TopBar.PauseSoftCurrencyUpdate();
            var amountToEarn = CurrencyPotStore.Claim();
            if(amountToEarn != 0)
            {
                JeopardyLogger.CollectJDPot(amountToEarn);

                moneyPot.AnimateIcon(amountToEarn, onAnimationComplete);
                MasterAudio.FireCustomEvent("moneyPot", Vector3.zero, true);
            }
            else
            {
                TopBar.UnpauseSoftCurrencyUpdate();
            }
        }
    }

    private void AttachCurrencyListener()
    {
        if(moneyPot == null)
        {
            return;
        }

        moneyPot.SetClaimAction(() => ClaimCurrency());
    }

    /// <summary>
    /// The first callback offers a review prompt with the Reward trigger unless ReviewPromptManager
    /// says to ignore triggers. The second logs the click and starts Facebook sign-in, which may
    /// change scene.
    /// </summary>
    private void ShowMailboxModal()
    {
        modals.ShowMailboxModal(() =>
        {
            if (!ReviewPromptManager.ShouldIgnoreTriggers())
            {
                ShowReviewPromptModal(ReviewPromptManager.ShowPromptTrigger.Reward);
            }
        }, () => {
            JeopardyLogger.MailboxFacebookLoginButtonClick();
            StandaloneAuthenticationHelper.SignInToAccount(AuthState.CREDENTIAL_TYPE_FACEBOOK, authModalActions, scene => TransitionToScene(scene));}, TopBar);
    }

    private void ShowLeaderboardsModal()
    {
        // Claiming a leaderboard reward opens the rewards modal with the store helper it is given.
        UnityAction<LeaderboardStoreHelper> claimGemReward = store => modals.ShowLeaderboardRewardsModal(store);

        modals.ShowLeaderboardsModal(authModalActions, scene => TransitionToScene(scene), claimGemReward);
    }

    /// <summary>
    /// The returned listener ignores which achievement was claimed and only decides whether to show
    /// the review prompt.
    /// </summary>
    private UnityAction<AchievementsModalEntry> ClaimAchievementListener()
    {
        return achievement =>
        {
            if (!ReviewPromptManager.ShouldIgnoreTriggers())
            {
                ShowReviewPromptModal(ReviewPromptManager.ShowPromptTrigger.Achievement);
            }
        };
    }

    private void ShowAchievementsModal()
    {
       modals.ShowAchievementsModal(Valrovan.Instance.User, TopBar, ClaimAchievementListener());
    }

    /// <summary>
    /// Friend-picker matches play the second-last stage unlocked at the user's level against the
    /// chosen opponents. They still go through TryPlayingStage's checks.
    /// </summary>
    private void StartSoloChallengeMatch(List<string> opponentIds)
    {
        Stage stage = StageStore.SecondLastUnlockedStage(Valrovan.Instance.User.Level);
        Valrovan.Instance.CurrentGameParameters = new Game.Parameters(stage, opponentIds);
        TryPlayingStage(stage);
    }
    /// <summary>
    /// Sets the game parameters first, then fetches the packs the challenge needs as a critical
    /// fetch behind a processing modal. Success goes straight to the Game scene, and failure hides
    /// the modal and shows a connection error.
    /// </summary>
    private void EnterSocialChallenge(string opponentId, Model.Challenge challenge)
    {
        Game.SocialChallengeData socialChallengeData = new Game.SocialChallengeData(opponentId, challenge, challenge.ChallengeDatum);

        Valrovan.Instance.CurrentGameParameters = new Game.Parameters(socialChallengeData);

        modals.ShowProcessingModal("challenge_mode.loading_challenge", ValrovanEmotion.WelcomingSmile);

        Action<bool> onLoadComplete = (isSuccess) =>
        {
            if (isSuccess)
            {
                TransitionToScene(SceneId.Game);
            }
            else
            {
                HideProcessingModal();
                modals.ShowConnectionErrorModal("social_challenge_mode_content_load_fail");
            }
        };

        var challengeRequiredPacks = BackgroundContentFetcher.CheckChallengeRequiredPacks(challenge.ChallengeDatum);
        BackgroundContentFetcher.CriticalFetch(challengeRequiredPacks, onLoadComplete, true);
    }

    /// <summary>
    /// The index callback runs when a bet tier is chosen. If the stage no longer has an active
    /// event, it clears the game parameters; otherwise it builds event parameters with the tier at
    /// that index. Play goes through EnterEvent, and scrollToActiveStage resets the animator of the
    /// focused stage card.
    /// </summary>
    private void OpenEventRoom(Stage stage, ICarouselPanel panel, UnityAction onClose = null)
    {
        UnityAction<int> modalCallback = delegate (int index)
        {
            var released = stage.ActiveEvent;
            if(released == null)
            {
                Valrovan.Instance.CurrentGameParameters = null;
            }
            else
            {
                EventBetTier selectedBetTier = EventStore.GetBetTier(index);
                var gameEventData = new Game.EventData(released.Reference, selectedBetTier);
                Valrovan.Instance.CurrentGameParameters = new Game.Parameters(stage, gameEventData);
            }
        };

        UnityAction scrollToActiveStage = delegate ()
        {
            panel.GetStageInFocus().ResetAnimator();
        };

        var eventData = new EventRoomModalData(Valrovan.Instance.User, stage, scrollToActiveStage);
        modals.ShowEventRoomModal(eventData, authModalActions, () => EnterEvent(stage), scene => TransitionToScene(scene), modalCallback, onClose);
    }

    /// <summary>
    /// If the stage's pack is already present, the stage is tried at once. Otherwise a processing
    /// modal covers a critical fetch of that pack, whose result either tries the stage or shows an
    /// error, and a non-critical Fetch of the same pack is also started.
    /// </summary>
    private void EnterEvent(Stage stage)
    {
        JeopardyLogger.EventRoomPlayButtonClick(stage.ActiveEvent.LoggingReference());

        Action onSuccess = () => TryPlayingStage(stage);

        Action<bool> onLoadComplete = delegate (bool success)
        {
            HideProcessingModal();
            if (success)
            {
                onSuccess.Invoke();
            }
            else
            {
                modals.ShowConnectionErrorModal("events.event_data_load_fail");
            }
        };

        if (PackStore.HasPack(stage.PackReference))
        {
            onSuccess.Invoke();
        }
        else
        {
            modals.ShowProcessingModal("events.loading_event_data");
            var requiredPack = new List<string>{stage.PackReference};
            BackgroundContentFetcher.CriticalFetch(requiredPack, onLoadComplete, true);
            BackgroundContentFetcher.Fetch(requiredPack);
        }
    }

    /// <summary>
    /// Event and tournament stages open their own flows when user.Level &gt;= LevelRequirement
    /// (level 12 with requirement 12 passes) and show the locked modal otherwise, logging the join
    /// click in both cases. Regular stages set carousel-launched parameters and leave the checks to
    /// TryPlayingStage.
    /// </summary>
    private void ViewStage(Stage stage, ICarouselPanel panel)
    {
        User user = Valrovan.Instance.User;

        if (stage.IsActiveEventStage)
        {
            if (user.Level >= stage.LevelRequirement)
            {
                panel.GetStageInFocus().AnimateFlipOver(() => OpenEventRoom(stage, panel));
            }
            else
            {
                ShowStageLockedModal(stage);
            }

            JeopardyLogger.EventRoomJoinButtonClick(stage.ActiveEvent.LoggingReference());
        }
        else if (stage.IsTournamentStage)
        {
            if (user.Level >= stage.LevelRequirement)
            {
                ShowTournamentModal(stage.Tournament);
            }
            else
            {
                ShowStageLockedModal(stage);
            }
            JeopardyLogger.EventRoomJoinButtonClick(stage.Tournament.LoggingReference());
        }
        else
        {
            Valrovan.Instance.CurrentGameParameters = new Game.Parameters(stage, Game.Parameters.LaunchLocations.Carousel);
            TryPlayingStage(stage);
        }
    }

    /// <summary>
    /// A missing participation means the tournament ended, so the tournament modal closes and an
    /// information modal explains why. Affordability is checked before level, so a user who fails
    /// both sees the currency warning with the top bar highlighted.
    /// </summary>
    private void TryPlayingTournament(Tournament tournament)
    {
        var user = Valrovan.Instance.User;
        
        var participation = PlayerTournamentParticipationStore.Get(tournament);
        if (participation == null)
        {
            modals.CloseTournamentModal();
            modals.ShowInformationModal(new ModalDataBuilder()
                .ActionButtonText("ok")
                .Title("uh_oh")
                .Description("tournament.unexpectedly_ended")
                .Build());
            return;
        }

        // The entry cost comes from TournamentGameCharger for this tournament and participation,
        // and it is checked only against soft currency.
        var cost = new Game.TournamentGameCharger(tournament, participation).Cost;

        bool canAffordSoftCurrency = user.CanAffordSoftCurrency(cost.Amount);

        bool levelCanAccessStage = user.Level >= tournament.LevelRequirement;
        
        if(canAffordSoftCurrency && levelCanAccessStage)
        {
            MasterAudio.FireCustomEvent("fadeOutLobby", Vector3.zero, true);
            Valrovan.Instance.CurrentGameParameters = new Game.Parameters(StageStore.Get(tournament.Reference), tournament, participation);

            TransitionToScene(SceneId.Game);
        }
        else if(!canAffordSoftCurrency)
        {
            ShowCurrencyWarnModal("lobby.cannot_afford_tournament", tournament.Reference,
                    CurrencyWarnModalCurrency.Soft, new List<GameObject> { TopBar.gameObject });
        }
        else if(!levelCanAccessStage)
        {
            var tournamentName = TranslationStore.GetTranslation("tournament_modal.title");
            var tournamentLockedTitle = new Translateable("lobby.stage_locked_interpolated", tournamentName);
            var tournamentLockedDescription = new Translateable("game.level_up_next_stage", tournament.LevelRequirement, tournamentName);
            ShowGameLockedModal(tournamentLockedTitle, tournamentLockedDescription);
        }
    }

    /// <summary>
    /// Reads CurrentGameParameters, so callers must set them first. The cost depends on the user's
    /// level and on the bet tier, which is null outside events. A free stage passes even when the
    /// cost is unaffordable.
    /// </summary>
    private void TryPlayingStage(Stage stage)
        {
        var eventData = Valrovan.Instance.CurrentGameParameters.EventData;
        var bettierRef = eventData?.BetTier;
        
        var cost = stage.Cost(Valrovan.Instance.User.Level, bettierRef);
        bool userAffordsCost = Valrovan.Instance.User.CanAfford(cost.Amount, cost.ItemReference);
        bool userAffordsStage = userAffordsCost || stage.IsFree;

        User user = Valrovan.Instance.User;
        
        bool levelCanAccessStage = user.Level >= stage.LevelRequirement;

        if (userAffordsStage && levelCanAccessStage)
        {
            MasterAudio.FireCustomEvent("fadeOutLobby", Vector3.zero, true);
            TransitionToScene(SceneId.Game);
        }
        else if (levelCanAccessStage)
        {
            var modalDescriptionKey = "lobby.cannot_afford_stage";
            var logReference = stage.Reference;
            var currency = cost.ItemReference == CurrencyHelper.HARD_CURRENCY ?
                CurrencyWarnModalCurrency.Hard : CurrencyWarnModalCurrency.Soft;
            var launchLocation = Valrovan.Instance.CurrentGameParameters.LaunchLocation;

            if (eventData != null)
            {
                logReference = stage.ActiveEvent.LoggingReference();
            }
            
            ShowCurrencyWarnModal(modalDescriptionKey, logReference, currency, null, launchLocation);
        }
        else if (stage.Reference == StageStore.FirstPowerupEnabledStage().Reference)
        {
            var modalData = new ModalDataBuilder()
                .Description(new Translateable("lobby.not_at_stage_unlocks_powerups", stage.LevelRequirement.ToString()))
                .Build();

            modals.ShowInformationModal(modalData);
        }
        else
        {
            ShowStageLockedModal(stage);
        }
    }

    /// <summary>
    /// The title inserts the translated "event" or "stage" word. Non-special stages also highlight
    /// the unlock info of the stage in focus on homePanel, not of the stage passed in.
    /// </summary>
    private void ShowStageLockedModal(Stage stage)
    {
        var stageLockedTitle = new Translateable("lobby.stage_locked_interpolated", TranslationStore.GetTranslation(stage.Special ? "event" : "stage"));
        var stageLockedDescription = new Translateable("game.level_up_next_stage", stage.LevelRequirement, stage.Name);

        var additionalObjectsToShow = new List<ModalShowableObject>();
        if (!stage.Special)
        {
            additionalObjectsToShow.Add(new ModalShowableObject(homePanel.GetStageInFocus().UnlockInfo));
        }
        
        ShowGameLockedModal(stageLockedTitle, stageLockedDescription, additionalObjectsToShow);
    }

    private void ShowGameLockedModalFromBannerTicker(Translateable title, Translateable description)
    {
        ShowGameLockedModal(title, description,
            new List<ModalShowableObject>{ new ModalShowableObject(homePanel.EventBannerTicker.gameObject) });
    }
    
    /// <summary>
    /// The top bar and its level progress are highlighted on every call, with the arrow pointing at
    /// the level slider. Any extra objects are appended after them.
    /// </summary>
    private void ShowGameLockedModal(Translateable title, Translateable description, List<ModalShowableObject> additionalObjectsToShow=null)
    {
        var objectsToShow = new List<ModalShowableObject>
        {
            new ModalShowableObject(TopBar.gameObject, true),
            new ModalShowableObject(TopBar.LevelProgress.gameObject, true)
        };

        if(additionalObjectsToShow != null)
        {
            objectsToShow.AddRange(additionalObjectsToShow);
        }

        var modalData = new ModalDataBuilder()
            .Title(title)
            .Description(description)
            .ObjectsToShow(objectsToShow)
            .ArrowData(new FTUEArrowData(TopBar.LevelProgress.Slider, FTUEArrowData.StageLocked))
            .Build();

        modals.ShowStageLockedModal(modalData, objectsToShow);
    }

    /// <summary>
    /// Logs the failure and may queue an insufficient-funds offer. When no objects are given, it
    /// highlights the bar of the currency being warned about. Both the go-to-store button and the
    /// dismiss action run the "lobby" queue, which lets a newly queued offer appear.
    /// </summary>
    private void ShowCurrencyWarnModal(string descriptionKey, string logReference,
        CurrencyWarnModalCurrency currency = CurrencyWarnModalCurrency.Soft, 
        List<GameObject> objectsToShow = null, 
        Game.Parameters.LaunchLocations launchLocation = Game.Parameters.LaunchLocations.Unspecified)
    {

        JeopardyLogger.CannotAffordGame(logReference);

        if (OfferManager.Trigger(OfferManager.Triggers.InsufficientFunds, Valrovan.Instance.User))
        {
            ActionStore.Queue("lobby", ActionType.ShowOfferModal, ACTION_PRIORITY_SHOW_OFFER);
        }

        if (objectsToShow == null)
        {
            var gameObject = currency == CurrencyWarnModalCurrency.Soft ?
                TopBar.SoftCurrencyBar.gameObject : TopBar.HardCurrencyBar.gameObject;
            objectsToShow = new List<GameObject>(new[]{gameObject});
        }

        var modalData = new CurrencyWarnModalDataBuilder()
            .Currency(currency)
            .Description(new Translateable(descriptionKey))
            .ObjectsToShow(objectsToShow)
            .Build();

        modals.ShowCurrencyWarnModal(modalData, () =>
        {
            modals.CloseAll();
            CloseModalsAndGoToStore(currency == CurrencyWarnModalCurrency.Soft
                ? CurrencyHelper.SOFT_CURRENCY
                : CurrencyHelper.HARD_CURRENCY);

            ActionStore.Run("lobby");

            JeopardyLogger.GoToStoreAfterUnableToAffordStageButtonClicked(logReference, launchLocation);
        }, objectsToShow, () => { ActionStore.Run("lobby"); }
        );
    }

    private void ShowOfflineModal()
    {
        var modalData = new ModalDataBuilder()
            .Description("offline_inaccessible")
            .Build();
        modals.ShowInformationModal(modalData);
    }

    private void ShowSocialChallengePanelOverlayModal()
    {
        JeopardyLogger.ChallengeInfoButtonClick();
        modals.ShowSocialChallengePanelOverlayModal();
    }

    private void ShowChallengeHistoryModal(ChallengeHistoryModalData modalData)
    {
        modals.ShowChallengeHistoryModal(modalData);
    }

    private void ShowUserProfileModal()
    {
        modals.ShowUserProfileModal(
            Valrovan.Instance.User,
            () => ShowHelpshiftFAQs(),
            () => ShowHelpshiftConversation(),
            OnMusicSwitchChanged,
            OnSfxSwitchChanged,
            () => modals.ShowModalFlowForResetUserDataAndUnlinkCredentials(
                () => TransitionToScene(SceneId.Splash)),
            OpenPrivacyPolicy,
            OnMarketingEmailToggle,
            scene => TransitionToScene(scene),
            authModalActions);
    }

    /// <summary>
    /// Dismissing the refund modal resumes the queue, because refund is queued with the highest
    /// priority.
    /// </summary>
    private void ShowRefundModal()
    {
        var modalData = new ModalDataBuilder()
            .Title("refund.title")
            .Description("refund.description")
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .Build();
        modals.ShowInformationModal(modalData, () => { ActionStore.Run("lobby"); });
    }

    private void HideProcessingModal()
    {
        modals.CloseProcessingModal();
    }

    private void ShowCollectibleTierUnlockedModal()
    {
        // The tier is read once, when the modal opens. Claiming grants that tier's gatherer
        // achievement and resumes the queue.
        var unlockedTier = Valrovan.Instance.User.CurrentTier;

        UnityAction onClaim = () =>
        {
            TriggerCollectibleGathererTierAchievement(unlockedTier.SetLevel);
            ActionStore.Run("lobby");
        };

        UnityAction onClickClaimFullSetBonus = () => TriggerFullSetBonusReceiveAchievement();

        modals.ShowCollectibleTierUnlockedModal(unlockedTier, TopBar, onClickClaimFullSetBonus, onClaim);
    }

    private void ShowStrangerProfileProcessingModal()
    {
        modals.ShowProcessingModal("loading", ValrovanEmotion.Accuse);
    }

    private void ShowStrangerProfileConnectionErrorModal()
    {
        var modalData = new ModalDataBuilder()
            .Title("stranger.load_error")
            .ValrovanEmotion(ValrovanEmotion.OhWell)
            .Build();

        modals.ShowConnectionErrorModal(modalData);
    }

    private void ShowStrangerProfileModal(PlayerProfilePayload pl)
    {
        modals.ShowStrangerProfileModal(UserProfileFactory.Get(pl));
    }

    private void ShowStrangerProfileModalForUser()
    {
        modals.ShowStrangerProfileModal(UserProfileFactory.Get(Valrovan.Instance.User, Valrovan.Instance.User.FacebookId));
    }

    /// <summary>
    /// The switch reports "on", while the setting stores "muted", so the value is inverted.
    /// </summary>
    private void OnMusicSwitchChanged(bool isOn)
    {
        PersistentAudioSettings.MusicMuted = !isOn;

        JeopardyLogger.MusicSettingToggled(isOn);
    }

    private void OnSfxSwitchChanged(bool isOn)
    {
        PersistentAudioSettings.MixerMuted = !isOn;

        JeopardyLogger.SfxSettingToggled(isOn);
    }

    /// <summary>
    /// Takes one bool callback: the choice is always logged, and the action runs only on true. The
    /// keep-current variant below uses two callbacks instead.
    /// </summary>
    private void ShowOfflineConflictKeepOtherConfirmationModal(UnityAction onConfirm)
    {
        var modalData = new ModalDataBuilder()
            .Title("offline_conflict.keep_other.confirmation.title")
            .Description("offline_conflict.keep_other.confirmation.body")
            .ActionButtonText("confirm")
            .Build();

        modals.ShowConfirmationModal(modalData, (confirmed) =>
        {
            JeopardyLogger.OfflineConflictModalConfirmation(confirmed);
            if (confirmed)
            {
                onConfirm();
            }
        });
    }

    private void ShowOfflineConflictKeepCurrentConfirmationModal(UnityAction onConfirm)
    {
        var modalData = new ModalDataBuilder()
            .Title("offline_conflict.keep_current.confirmation.title")
            .Description("offline_conflict.keep_current.confirmation.body")
            .ActionButtonText("confirm")
            .Build();

        modals.ShowConfirmationModal(modalData, () =>
            {
                JeopardyLogger.OfflineConflictModalConfirmation(true);
                onConfirm();
            }, () =>
            {
                JeopardyLogger.OfflineConflictModalConfirmation(false);
            });
    }

    /// <summary>
    /// Accepts a LobbyPanelName or its string name. Any other type fails the string cast.
    /// </summary>
    private void GoToPanel(object panelName, UnityAction onComplete = null)
    {
        LobbyPanelName panel;
        if (panelName is LobbyPanelName)
        {
            panel = (LobbyPanelName) panelName;
        }
        else
        {
            panel = ((string) panelName).ParseEnum<LobbyPanelName>();
        }
        panels.SelectPanelByName(panel, onComplete);
    }

    /// <summary>
    /// Marks the stage as recently unlocked, switches to its carousel panel, and lets the panel
    /// reveal the stage before the fact modal opens. An attribution event is sent only when the
    /// stage is at index 1 of AllNonSpecial; IndexOf returns -1 when the stage is absent.
    /// </summary>
    private void ShowRecentlyUnlockedStage(Stage eligibleStage)
    {
        var panel = GetPanelForStage(eligibleStage.Reference);

        eligibleStage.RecentlyUnlocked = true;
        GoToPanel(panel.GetName(), () =>
        {
            panel.ShowRecentlyUnlockedStage(eligibleStage.Reference,
            (Stage stage) =>
            {
                ShowStageFactModal(stage, panel);
            });

            var index = Array.IndexOf(StageStore.AllNonSpecial(), eligibleStage);
            if (index == 1) {
                InstallAttribution.TrackEvent("1jyms9");
            }

        });
    }

    private void ShowStageFactModal(Stage stage, ICarouselPanel carouselPanel)
    {
        modals.ShowStageFactModal(stage, carouselPanel);
    }

    /// <summary>
    /// Grants the achievement and shows the closing tutorial modal only when eligible. Dismissing
    /// it resumes the queue.
    /// </summary>
    private void TriggerGameTutorialFinishedAchievement()
    {
        if (!AchievementHelper.EligibleForGameTutorialFinished())
        {
            return;
        }

        PlayerAchievementStore.Add("game_tutorial_finished", true);

        var modalData = new ValrovanModalDataBuilder()
            .Message(new Translateable("ftue.game_tutorial_finished"))
            .ValrovanEmotion(ValrovanEmotion.OneThumbUp)
            .Build();

        modals.ShowValrovanModal(modalData, () => {
            ActionStore.Run("lobby");
            JeopardyLogger.FinalFTUEPopupDismissed();
        });

        JeopardyLogger.FinalFTUEPopupShown();
    }

    /// <summary>
    /// Checks eligibility again when the action runs, and the MiddleOf guard blocks a second start.
    /// After hiding the stage list and switching to Home, it records the achievement as incomplete
    /// and shows a modal that highlights the pot, its icon and the soft bar.
    /// </summary>
    private void TriggerMoneyPotFirstClaim()
    {
        if (!AchievementHelper.EligibleForMoneyPotFirstClaim())
        {
            return;
        }

        if (moneyPotFTUEstate == MoneyPotFTUEState.MiddleOf)
        {
            return;
        }

        homePanel.HideStageList(() => GoToPanel(LobbyPanelName.Home, () => {
            PlayerAchievementStore.Add("money_pot_first_claim", false);
            moneyPotFTUEstate = MoneyPotFTUEState.MiddleOf;
            moneyPot.AnimatableIcon.SetActive(true);

            var achievementsToShow = new List<ModalShowableObject> {
                new ModalShowableObject(moneyPot.gameObject, true),
                new ModalShowableObject(moneyPot.AnimatableIcon, true),
                new ModalShowableObject(TopBar.SoftCurrencyBar.gameObject)};

            var modalData = new ValrovanModalDataBuilder()
                .Message(new Translateable("ftue.jd_bank_collect"))
                .TapMessage(new ValrovanModalData.TapMessageData(new Translateable("ftue.tap_to_collect")))
                .ArrowData(new FTUEArrowData(moneyPot.transform, FTUEArrowData.FTUEMoneyPotFirstClaim))
                .CloseButtons(new List<JButton>{moneyPot.ClaimButton})
                .CallCloseButtonOriginalActions(false)
                .Build();
            
            modals.ShowValrovanModal(modalData, () =>
            {
                ClaimCurrency(null);
                PlayerAchievementStore.Get("money_pot_first_claim").MarkComplete();
                // When eligible, this shows the tutorial-finished modal, whose dismissal runs the
                // lobby queue.
                TriggerGameTutorialFinishedAchievement();
                moneyPotFTUEstate = MoneyPotFTUEState.Complete;
            }, achievementsToShow);

            JeopardyLogger.JDPotCollectionTipShown();
            
            InstallAttribution.TrackEvent("9qfi32");
        }), false);
    }

    /// <summary>
    /// Opens the bank modal and sets up the tier-unlocked modal for this tutorial, without resuming
    /// the queue here.
    /// </summary>
    private void TriggerCollectibleFirstCompleteSetAchievement()
    {
        if (!AchievementHelper.EligibleForCollectibleFirstCompleteSet())
        {
            return;
        }

        ShowJDBankModal();
        modals.SetUpCollectibleTierUnlockedModalForFTUE();
    }

    /// <summary>
    /// Tries each tier from 1 up to the current SetLevel inclusive: SetLevel 3 tries 1, 2 and 3,
    /// and SetLevel 0 tries none. Each tier is checked for eligibility, then the full-set bonus is
    /// tried once the first complete set exists. It finishes by opening the bank when the next tier
    /// can be completed, and otherwise resumes the queue.
    /// </summary>
    private void UnlockAchievementsForGatheredTiers()
    {
        var currentTier = Valrovan.Instance.User.CurrentTier;
        for (int tierLevel = 1; tierLevel <= currentTier.SetLevel; ++tierLevel)
        {
            TriggerCollectibleGathererTierAchievement(tierLevel);
        }

        if (PlayerAchievementStore.HasCompleted(AchievementType.CollectibleFirstCompleteSet))
        {
            TriggerFullSetBonusReceiveAchievement();
        }

        if(PlayerCollectibleStore.CanCompleteNextTier())
        {
            ShowJDBankModal();
        }
        else
        {
            ActionStore.Run("lobby");
        }
    }

    private void TriggerCollectibleGathererTierAchievement(int tierLevel)
    {
        if (!AchievementHelper.EligibleForCollectiveGathererTier(tierLevel))
        {
            return;
        }

        var tierAchievement = AchievementType.CollectibleGathererTier(tierLevel);

        PlayerAchievementStore.Add(tierAchievement, true);
    }

    private void TriggerFullSetBonusReceiveAchievement()
    {
        if (!AchievementHelper.EligibleForFullSetBonusReceive())
        {
            return;
        }

        PlayerAchievementStore.Add(AchievementType.FullSetBonusReceive, true);
    }

    private bool ShouldShowStageFactModal()
    {
        return GetEligibleStageForFactModal() != null;
    }

    /// <summary>
    /// Prefers the target stage of the first active stage event when it is eligible and unlocked
    /// for the user. Otherwise it falls back to the non-special stage that StageStore matches to
    /// the user's level, and returns null when there is none or it is not eligible.
    /// </summary>
    private Stage GetEligibleStageForFactModal()
    {
        var activeStageEvent = EventStore.GetActive("Stage", Model.EventType.Active).First();
        if (activeStageEvent != null)
        {
            var eventStage = StageStore.Get(activeStageEvent.TargetReference);
            if (AchievementHelper.EligibleForStageFactSeen(eventStage) && eventStage.IsUnlocked(Valrovan.Instance.User))
            {
                return eventStage;
            }
        }

        var stage = StageStore.NonSpecialStageWithLevelRequirement(Valrovan.Instance.User.Level);
        if (stage == null || !AchievementHelper.EligibleForStageFactSeen(stage))
        {
            return null;
        }

        return stage;
    }

    private void TriggerStageFactModalIfApplicable()
    {
        var eligibleStage = GetEligibleStageForFactModal();
        if (eligibleStage == null)
        {
            return;
        }
        
        ShowRecentlyUnlockedStage(eligibleStage);
    }

    private void ShowWinStreakModal(RectTransform transformToMinimizeTo)
    {
        var user = Valrovan.Instance.User;
        Dictionary<int, List<Reward>> allRewards = WinStreakStore.GetAllRewards();
        WinStreakModalData winStreakModalData = new WinStreakModalData(allRewards, user.WinStreak, user.HighestWinStreakRewardGranted, user.WinStreakExpiry);
        modals.ShowWinStreakModal(winStreakModalData, transformToMinimizeTo);
    }

    private void ShowReviewPromptModal(ReviewPromptManager.ShowPromptTrigger reason, UnityAction onComplete = null)
    {
        // Accepting the prompt opens the store's review page for the app.
        UnityAction action = () => Application.OpenURL(AppStore.ReviewLobbyUrl);

        modals.ShowReviewPromptModal(reason, action, onComplete);
    }

    private void ShowFriendPickerModal(FriendPickerModalData data)
    {
        modals.ShowFriendPickerModal(Valrovan.Instance.User, data, StartSoloChallengeMatch);
    }

    private void ShowInfoModalForAuthSuccess(ModalData modalData)
    {
        modals.ShowInformationModal(modalData);
    }

    /// <summary>
    /// Uses the offer that OfferManager last activated. Buying goes straight to an IAP purchase of
    /// that offer, and the second callback highlights the deal in the shop panel.
    /// </summary>
    private void ShowOfferModal()
    {
        var offer = OfferManager.LastActiveOffer;

        modals.ShowOfferModal(offer, () =>
            {
                BuyOfferFromModal(offer.Offer);
            }, () =>
            {
                shopPanel.HighlightDeal();
            });
    }

    private void ShowJDBankModal()
    {
        JeopardyLogger.CollectibleScreenEnter();

        // Needs moneyPot to be set. The pot's transform is passed as a RectTransform, and the
        // tier-unlocked modal is given as the follow-up action.
        modals.ShowJDBankModal(Valrovan.Instance.User, moneyPot.transform as RectTransform, ShowCollectibleTierUnlockedModal);
    }

    private void ShowStageMasteryInfoModal(RectTransform transformToMinimizeTo, Stage stage)
    {
        modals.ShowStageMasteryInfoModal(transformToMinimizeTo, stage);
    }

    /// <summary>
    /// Playing first confirms the user is online behind a processing modal. Success hides it and
    /// runs TryPlayingTournament, while a timeout or failure hides it, shows the offline modal and
    /// makes the tournament modal uninteractable.
    /// </summary>
    private void ShowTournamentModal(Tournament tournament)
    {
        UnityAction onPlayTournament = () =>
            {
                Action onOnlineFail = () =>
                {
                    HideProcessingModal();
                    ShowOfflineModal();
                    modals.MakeTournamentModalUninteractable();
                };

                modals.ShowProcessingModal("tournament_modal.checking_online");
                Valrovan.Instance.CheckOnline(onSuccess: () =>
                {
                    HideProcessingModal();
                    TryPlayingTournament(tournament);
                }, onTimeout: onOnlineFail, onFailure: onOnlineFail);
            };

        modals.ShowTournamentModal(Valrovan.Instance.User, tournament, onPlayTournament);
    }

    private void ShowGoalsModal(UnityAction onClose = null)
    {
        var user = Valrovan.Instance.User;
        // Refreshes and logs the current goals so that the modal shows the latest state.
        CurrentGoalHelper.UpdateCurrentGoalsAndLog(user);
        modals.ShowGoalsModal(Valrovan.Instance.User, TopBar, onClose);
    }

    /// <summary>
    /// Both fetch handlers remove both subscriptions, so each fetch result is handled once and a
    /// later fetch needs a fresh subscription.
    /// </summary>
    private void OnSuccessfulStrangerProfileFetch(PlayerProfilePayload pl)
    {
        HideProcessingModal();
        ShowStrangerProfileModal(pl);
        UnRegisterStrangerProfileFetchHandlers();
    }

    private void OnFailedStrangerProfileFetch()
    {
        HideProcessingModal();
        ShowStrangerProfileConnectionErrorModal();
        UnRegisterStrangerProfileFetchHandlers();
    }

    private void UnRegisterStrangerProfileFetchHandlers()
    {
        PlayerProfileManager.ProfileLoadSuccessEvent -= OnSuccessfulStrangerProfileFetch;
        PlayerProfileManager.ProfileLoadFailEvent -= OnFailedStrangerProfileFetch;
    }

    /// <summary>
    /// Ignores an empty identifier and shows the user's own profile without a fetch. For anyone
    /// else it shows a processing modal, subscribes the result handlers before starting the load so
    /// an early result is not missed, and loads by Facebook id when there is one, otherwise by user
    /// id.
    /// </summary>
    private void ShowModalFlowForLoadStrangerUserProfile(PlayerIdentifier playerIdentifier)
    {
        if (!playerIdentifier.HasValue())
        {
            return;
        }
        
        if (playerIdentifier.MatchesPartOfPlayerIdentifier(Valrovan.Instance.User.PlayerIdentifier))
        {
            ShowStrangerProfileModalForUser();
        }
        else
        {
            ShowStrangerProfileProcessingModal();
            PlayerProfileManager.ProfileLoadSuccessEvent += OnSuccessfulStrangerProfileFetch;
            PlayerProfileManager.ProfileLoadFailEvent += OnFailedStrangerProfileFetch;

            if (playerIdentifier.HasFacebookId())
            {
                PlayerProfileManager.LoadProfile(playerIdentifier.FacebookId);
            }
            else
            {
                PlayerProfileManager.LoadProfile(playerIdentifier.UserId.Value);
            }
        }
    }

    private void BuyOfferFromModal(Offer offer)
    {
        JeopardyLogger.OfferModalButtonClick(offer);

        IAPManager.Instance.Purchase(offer.PurchaseReference);
    }

    private void BuyOffer(Purchase purchase, string sourceSink)
    {
        JeopardyLogger.StoreProductPurchaseButtonClick(purchase.Reference, sourceSink);

        IAPManager.Instance.Purchase(purchase.Reference);
    }

    /// <summary>
    /// Removes the ad-removal perks from the shop when the completed purchase disables ads. An
    /// unknown or null reference leaves the shop unchanged.
    /// </summary>
    private void RefreshShop(string purchaseReference = null)
    {
        var shopItem = PurchaseStore.Get(purchaseReference);
        if (shopItem != null && shopItem.DisablesAds)
        {
            shopPanel.RemoveAdRemovalPerks();
        }
    }

    private void OnMarketingEmailToggle(bool isChecked)
    {
        // No action.
    }

    /// <summary>
    /// Console command that runs the same stranger-profile flow as an avatar click, given a
    /// Facebook id.
    /// </summary>
    [CommandHandler(Description = "Fetch and shows a stranger profile by Facebook ID")]
    void LobbyShowStrangerProfileWithFacebookId(string fbId)
    {
        ShowModalFlowForLoadStrangerUserProfile(new PlayerIdentifier(fbId));
    }

    [CommandHandler(Description = "Fetch and shows a stranger profile by User ID")]
    void LobbyShowStrangerProfileWithUserId(int userId)
    {
        ShowModalFlowForLoadStrangerUserProfile(new PlayerIdentifier(userId));
    }

    /// <summary>
    /// Progress of the money-pot tutorial, as stored in moneyPotFTUEstate.
    /// </summary>
    private enum MoneyPotFTUEState
    {
        NotStarted,
        MiddleOf,
        Complete
    }
}
