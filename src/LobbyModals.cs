/*
 * Keeps one reference to every lobby modal and a decorated IModal wrapper for most of them, so
 * callers can show a modal with one call. Start builds the wrappers; until it runs, the wrapped
 * fields are null, so every Show method depends on Start having run first. A Show method follows a
 * fixed order: build close actions aimed at a wrapper, give them and the caller's data to the
 * modal's Initialize, then push that same wrapper onto modalView's stack. Some Show methods build
 * a fresh ObjectShowingModal on each call around a stored wrapper, and their close actions target
 * that new object, not the stored one.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using View;
using Opencoding.Console;
using Purchase = Model.Purchase;
using Stage = Model.Stage;

public class LobbyModals : MonoBehaviour, ICommonModalOwner, IClearDataSupportModalOwner
{
  /// <summary>
  /// Used only in Start, where the full-screen and panel-toggling wrappers receive it.
  /// </summary>
  [SerializeField] private PanelView panelView;
  /// <summary>
  /// Holds the modal stack: Open pushes onto it, and close actions, ForceClose and ForceCloseAll
  /// remove from it.
  /// </summary>
  [SerializeField] private NewModalView modalView;
  /// <summary>
  /// Read only in Start for the full-screen wrappers; several Show methods take their own topBar
  /// parameter, which hides this field inside them.
  /// </summary>
  [SerializeField] private TopBar topBar;
  /// <summary>
  /// The three flows get this object through Init at the end of Start.
  /// </summary>
  [SerializeField] private ClearDataModalFlow clearDataModalFlow;
  [SerializeField] private PurchaseFlow purchaseFlow;
  [SerializeField] private AuthConflictFlow authConflictFlow;
  [SerializeField] private NewConfirmationModal confirmationModal;
  [SerializeField] private NewInformationModal informationModal;
  [SerializeField] private LeaderboardRewardsModal leaderboardRewardsModal;
  [SerializeField] private MailboxModal mailboxModal;
  [SerializeField] private EventRoomModal eventRoomModal;
  [SerializeField] private EventRoomInfoOverlayModal eventRoomInfoOverlayModal;
  [SerializeField] private RemoteDataConflictModal remoteDataConflictModal;
  [SerializeField] private UserProfileModal userProfileModal;
  [SerializeField] private StageLockedModal stageLockedModal;
  [SerializeField] private StageFactModal stageFactModal;
  [SerializeField] private NewWinStreakModal winStreakModal;
  [SerializeField] private RewardedAdModal rewardedAdModal;
  [SerializeField] private NewReviewPromptModal reviewPromptModal;
  [SerializeField] private ChallengeHistoryModal challengeHistoryModal;
  [SerializeField] private OfferModal offerModal;
  [SerializeField] private LeaderboardsModal leaderboardsModal;
  [SerializeField] private TournamentModal tournamentModal;
  [SerializeField] private AchievementsModal achievementsModal;
  [SerializeField] private JDBankModal jdBankModal;
  [SerializeField] private CollectibleTierUnlockedModal collectibleTierUnlockedModal;
  [SerializeField] private NewValrovanModal valrovanModal;
  [SerializeField] private GoalsModal goalsModal;
  [SerializeField] private NewCurrencyWarnModal currencyWarnModal;
  [SerializeField] private NewProcessingModal processingModal;
  [SerializeField] private ConnectionErrorModal connectionErrorModal;
  [SerializeField] private StrangerProfileModal strangerProfileModal;
  [SerializeField] private StageMasteryInfoModal stageMasteryInfoModal;
  [SerializeField] private NewFriendPickerModal friendPickerModal;
  [SerializeField] private SocialChallengeOverlayModal socialChallengePanelOverlay;
  /// <summary>
  /// Two separate InfoOverlayModal instances share a type but each has its own wrapper, so
  /// tournament info and click-anywhere overlays open and close on their own.
  /// </summary>
  [SerializeField] private InfoOverlayModal tournamentInfoModal;
  [SerializeField] private InfoOverlayModal clickAnywhereModal;

  /// <summary>
  /// Assigned once in Start. Opening and closing go through these wrappers rather than the raw
  /// components, so a modal is pushed and removed as the same object.
  /// </summary>
  private IModal wrappedConfirmationModal;
  private IModal wrappedInformationModal;
  private IModal wrappedLeaderboardRewardsModal;
  private IModal wrappedRemoteDataConflictModal;
  private IModal wrappedStageLockedModal;
  private IModal wrappedWinStreakModal;
  private IModal wrappedMailboxModal;
  private IModal wrappedUserProfileModal;
  private IModal wrappedEventRoomModal;
  private IModal wrappedEventRoomInfoOverlayModal;
  private IModal wrappedRewardedAdModal;
  private IModal wrappedReviewPromptModal;
  private IModal wrappedSocialChallengePanelOverlay;
  private IModal wrappedClickAnywhereModal;
  private IModal wrappedChallengeHistoryModal;
  private IModal wrappedOfferModal;
  private IModal wrappedLeaderboardsModal;
  private IModal wrappedTournamentModal;
  private IModal wrappedTournamentInfoModal;
  private IModal wrappedAchievementsModal;
  private IModal wrappedJdBankModal;
  private IModal wrappedCollectibleTierUnlockedModal;
  private IModal wrappedValrovanModal;
  private IModal wrappedGoalsModal;
  private IModal wrappedCurrencyWarnModal;
  private IModal wrappedProcessingModal;
  private IModal wrappedConnectionErrorModal;
  private IModal wrappedStrangerProfileModal;
  private IModal wrappedStageMasteryInfoModal;
  private IModal wrappedFriendPickerModal;

  /// <summary>
  /// Set by SetHelpAction and read only when ShowConnectionErrorModal builds its close action. An
  /// already open connection error modal keeps whatever value was current when it was shown. If
  /// SetHelpAction was never called, the value is null, the same as the close action's default.
  /// </summary>
  private UnityAction helpAction;

  public int NumberOfModalsOnStack
  {
    // Reads the stack count straight from modalView; this class keeps no count of its own.
    get { return modalView.NumberOfModalsOnStack; }
  }

  public AuthenticationModalActions AuthModalActions
  {
    get { return authConflictFlow.AuthModalActions; }
  }

  /// <summary>
  /// Hands the back-button press to modalView and returns whatever bool TryToDismissTopModal gives.
  /// </summary>
  public bool CloseModalViaBackButton()
  {
    return modalView.TryToDismissTopModal();
  }

  public void CloseAll()
  {
    modalView.ForceCloseAll();
  }

  /// <summary>
  /// Turns a single bool callback into two close actions: confirm calls onResult(true), deny calls
  /// onResult(false).
  /// </summary>
  public void ShowConfirmationModal(ModalData data, UnityAction<bool> onResult)
  {
    ShowConfirmationModal(data, () => onResult(true), () => onResult(false));
  }

  public void ShowConfirmationModal(ModalData data, UnityAction onConfirm, UnityAction onDeny = null)
  {
    // Both close actions target the same confirmation wrapper. The one that fires closes it and
    // then runs its callback. A null onDeny takes the same path as the default doAfter.
    confirmationModal.Initialize(data,
                                 CreateCloseAction(wrappedConfirmationModal, onConfirm),
                                 CreateCloseAction(wrappedConfirmationModal, onDeny));
    Open(wrappedConfirmationModal);
  }

  public void ShowInformationModal(ModalData data)
  {
    // Forwards a null onDismiss.
    ShowInformationModal(data, null);
  }

  public void ShowInformationModal(ModalData data, UnityAction onDismiss)
  {
    // onDismiss goes to Initialize as a separate argument and is not chained into the close
    // action.
    informationModal.Initialize(data, CreateCloseAction(wrappedInformationModal), onDismiss);
    Open(wrappedInformationModal);
  }

  public void ShowProcessingModal(string translationKey, ValrovanEmotion valrovan = ValrovanEmotion.Accuse)
  {
    // Callers that leave out the emotion get ValrovanEmotion.Accuse.
    processingModal.Initialize(translationKey, valrovan);
    Open(wrappedProcessingModal);
  }

  public void CloseProcessingModal()
  {
    // Closes this exact wrapper through ForceClose instead of dismissing the top of the stack, so
    // it works from code without a close action.
    modalView.ForceClose(wrappedProcessingModal);
  }

  public void CloseInformationModal()
  {
    modalView.ForceClose(wrappedInformationModal);
  }

  public void CloseConfirmationModal()
  {
    modalView.ForceClose(wrappedConfirmationModal);
  }

  public void ShowValrovanModal(ValrovanModalData data, UnityAction action, System.Collections.Generic.List<ModalShowableObject> objectsToShow = null)
  {
    // Starts from the stored wrapper. It is replaced only when objectsToShow is defined and has
    // elements, so null or empty uses the plain SimpleModal.
    var wrappedModal = wrappedValrovanModal;
    if (objectsToShow.IsDefinedAndHasElements())
    {
      // The new ObjectShowingModal wraps the stored wrapper and is created per call.
      wrappedModal = new ObjectShowingModal(valrovanModal, wrappedValrovanModal, objectsToShow);
    }

    // The close action is built after the wrapper is chosen, so it force-closes the object that
    // Open pushes.
    valrovanModal.Initialize(data, CreateForceCloseAction(wrappedModal, action));
    Open(wrappedModal);
  }

  public void SetHelpAction(UnityAction helpAction)
  {
    this.helpAction = helpAction;
  }

  public void ShowConnectionErrorModal(ModalData data)
  {
    // The first close action closes the modal and then runs helpAction; the second only closes.
    connectionErrorModal.Initialize(data, CreateCloseAction(wrappedConnectionErrorModal, helpAction),
                                    CreateCloseAction(wrappedConnectionErrorModal));
    Open(wrappedConnectionErrorModal);
  }

  public void ShowConnectionErrorModal(string credentialType)
  {
    // A credentialType of exactly "game_center" picks the game-center title key. Any other string,
    // null included, picks the generic key. The emotion is always OhWell.
    ModalData connectionModalData = new ModalDataBuilder()
      .Title(credentialType == "game_center"
             ? "auth.connection_problems.game_center"
             : "auth.connection_problems")
      .ValrovanEmotion(ValrovanEmotion.OhWell)
      .Build();
    ShowConnectionErrorModal(connectionModalData);
  }

  public void ShowCurrencyWarnModal(CurrencyWarnModalData data)
  {
    // Passes an empty list rather than null, so the other overload's Map call has a list to map.
    // Both callbacks are null.
    ShowCurrencyWarnModal(data, null, new System.Collections.Generic.List<GameObject>(), null);
  }

  public void ShowCurrencyWarnModal(CurrencyWarnModalData data, UnityAction storeAction,
                                    System.Collections.Generic.List<GameObject> objectsToShow, UnityAction noStoreAction = null)
  {
    // Each GameObject becomes a ModalShowableObject with true as its second argument. A new
    // ObjectShowingModal is made per call around the stored animated wrapper.
    ObjectShowingModal wrappedModal = new ObjectShowingModal(
      currencyWarnModal, wrappedCurrencyWarnModal, objectsToShow.Map((obj) => new ModalShowableObject(obj, true)));
    // Both close actions target the per-call wrapper, not wrappedCurrencyWarnModal, so closing
    // removes the object that was opened.
    currencyWarnModal.Initialize(data, CreateCloseAction(wrappedModal, storeAction), CreateCloseAction(wrappedModal, noStoreAction));
    Open(wrappedModal);
  }

  public void ShowLeaderboardRewardsModal(LeaderboardStoreHelper store)
  {
    leaderboardRewardsModal.Initialize(store, CreateCloseAction(wrappedLeaderboardRewardsModal));
    Open(wrappedLeaderboardRewardsModal);
  }

  public void ShowTournamentLeaderboardRewardsModal(LeaderboardStoreHelper store, string tournamentReference)
  {
    // Sets the tournament background before delegating, so Initialize and Open run after the
    // background is in place.
    leaderboardRewardsModal.ShowTournamentBackground(tournamentReference);
    ShowLeaderboardRewardsModal(store);
  }

  public void ShowMailboxModal(UnityAction onClaim, UnityAction signInToFacebookAction, TopBar topBar)
  {
    // The topBar parameter, not the field, goes to Initialize; the field is still the one the
    // full-screen wrapper uses.
    mailboxModal.Initialize(CreateCloseAction(wrappedMailboxModal), onClaim, signInToFacebookAction, topBar);
    Open(wrappedMailboxModal);
  }

  public void ShowModalFlowForResetUserDataAndUnlinkCredentials(UnityAction onSubmit)
  {
    // The whole reset flow belongs to clearDataModalFlow; this class only forwards the submit
    // callback.
    clearDataModalFlow.ShowModalFlowForResetUserDataAndUnlinkCredentials(onSubmit);
  }

  public void ShowUserProfileModal(User user, UnityAction showHelpshiftFAQs,
                                   UnityAction showHelpshiftConversation,
                                   UnityAction<bool> musicSwitchAction,
                                   UnityAction<bool> sfxSwitchAction,
                                   UnityAction showModalFlowForUserReset,
                                   UnityAction showPrivacyPolicy,
                                   UnityAction<bool> onMarketingEmailClicked,
                                   UnityAction<string> transitionToScene,
                                   AuthenticationModalActions authModalActions)
  {
    // Only the close action is made here. All other callbacks, including authModalActions, pass
    // through unchanged.
    userProfileModal.Initialize(user, CreateCloseAction(wrappedUserProfileModal), showHelpshiftFAQs,
                                showHelpshiftConversation, musicSwitchAction, sfxSwitchAction, showModalFlowForUserReset,
                                showPrivacyPolicy, onMarketingEmailClicked,
                                transitionToScene, authModalActions);
    Open(wrappedUserProfileModal);
  }

  public void ShowRemoteDataConflictModal(User user, UnityAction keepDevice,
                                          UnityAction keepCloud)
  {
    // No close action is built. keepDevice and keepCloud go to the modal raw, so closing is left
    // to CloseDataConflictModal or the callers.
    remoteDataConflictModal.Initialize(user, keepDevice, keepCloud);
    Open(wrappedRemoteDataConflictModal);
  }

  public void CloseDataConflictModal()
  {
    modalView.ForceClose(wrappedRemoteDataConflictModal);
  }

  public void ShowStageLockedModal(ModalData data, System.Collections.Generic.List<ModalShowableObject> objectsToShow)
  {
    // A new ObjectShowingModal is made per call, and the close action targets it.
    ObjectShowingModal wrappedModal = new ObjectShowingModal(stageLockedModal, wrappedStageLockedModal, objectsToShow);
    stageLockedModal.Initialize(data, CreateCloseAction(wrappedModal));
    Open(wrappedModal);
  }

  public void ShowStageFactModal(Stage stage, ICarouselPanel carouselPanel)
  {
    // stageFactModal is used directly as both the close target and the opened modal, with no
    // wrapper from Start.
    stageFactModal.Initialize(stage, CreateCloseAction(stageFactModal), () =>
    {
      // When the third callback runs, it records the stage's fact as seen in
      // PlayerAchievementStore. It then asks the carousel for recently unlocked content, passing a
      // callback that runs the "lobby" action.
      string factAchievmentType = AchievementType.StageFactSeen(stage);
      PlayerAchievementStore.Add(factAchievmentType, true);

      carouselPanel.ShowRecentlyUnlockedStageContent(() => ActionStore.Run("lobby", null));
    });
    Open(stageFactModal);
  }

  public void ShowRewardedAdModal(User user, int rewardAmount, TopBar topBar, UnityAction afterAnimate)
  {
    // Uses a force close, and afterAnimate runs after it.
    rewardedAdModal.Initialize(user, rewardAmount, topBar, CreateForceCloseAction(wrappedRewardedAdModal, afterAnimate));
    Open(wrappedRewardedAdModal);
  }

  public void ShowWinStreakModal(WinStreakModalData data, RectTransform transformToMinimizeTo)
  {
    winStreakModal.Initialize(data, CreateCloseAction(wrappedWinStreakModal), transformToMinimizeTo);
    Open(wrappedWinStreakModal);
  }

  public void ShowReviewPromptModal(ReviewPromptManager.ShowPromptTrigger reason, UnityAction onSubmit, UnityAction onClose)
  {
    // onClose goes in raw. onSubmit is chained after a close. The last close action only closes.
    reviewPromptModal.Initialize(reason, onClose, CreateCloseAction(wrappedReviewPromptModal, onSubmit), CreateCloseAction(wrappedReviewPromptModal));
    Open(wrappedReviewPromptModal);
  }

  public void ShowSocialChallengePanelOverlayModal()
  {
    // Passes null as the overlay's second argument, so no dismiss callback is supplied.
    socialChallengePanelOverlay.Initialize(CreateCloseAction(wrappedSocialChallengePanelOverlay), null);
    Open(wrappedSocialChallengePanelOverlay);
  }

  public void ShowChallengeHistoryModal(ChallengeHistoryModalData data)
  {
    challengeHistoryModal.Initialize(data, CreateCloseAction(wrappedChallengeHistoryModal));
    Open(wrappedChallengeHistoryModal);
  }

  public void ShowOfferModal(PlayerOffer offer, UnityAction buyAction, UnityAction onDismiss)
  {
    // onDismiss goes in raw. The buy path force-closes and then runs buyAction, the next action
    // force-closes with nothing after, and the last uses a normal close.
    offerModal.Initialize(offer, onDismiss, CreateForceCloseAction(wrappedOfferModal, buyAction), CreateForceCloseAction(wrappedOfferModal),
                          CreateCloseAction(wrappedOfferModal));
    Open(wrappedOfferModal);
  }

  public void ShowLeaderboardsModal(AuthenticationModalActions authModalActions, UnityAction<string> transitionToScene,
                                    UnityAction<LeaderboardStoreHelper> showRewardsModal)
  {
    leaderboardsModal.Initialize(authModalActions, transitionToScene, showRewardsModal, CreateCloseAction(wrappedLeaderboardsModal));
    Open(wrappedLeaderboardsModal);
  }

  public void ShowTournamentModal(User user, Tournament tournament, UnityAction playAction)
  {
    // Passes this class's own methods as callbacks, so the info overlay, rewards and information
    // modals opened from the tournament modal stack above it on the same modalView.
    tournamentModal.Initialize(
      user,
      tournament,
      CreateCloseAction(wrappedTournamentModal),
      ShowTournamentInfoModal,
      playAction,
      ShowTournamentLeaderboardRewardsModal,
      ShowInformationModal);
    Open(wrappedTournamentModal);
  }

  public void MakeTournamentModalUninteractable()
  {
    // Changes only the play button on the already initialized modal; it does not open or close
    // anything.
    tournamentModal.SetPlayButtonUninteractable();
  }

  public void CloseTournamentModal()
  {
    modalView.ForceClose(wrappedTournamentModal);
  }

  public void ShowAchievementsModal(User user, TopBar topBar, UnityAction<AchievementsModalEntry> actionToBePerformedOnClaim)
  {
    achievementsModal.Initialize(user, topBar, CreateCloseAction(wrappedAchievementsModal), actionToBePerformedOnClaim);
    Open(wrappedAchievementsModal);
  }

  public void ShowEventRoomModal(EventRoomModalData data, AuthenticationModalActions authModalActions, UnityAction submitAction,
                                 UnityAction<string> transitionToScene, UnityAction<int> betAction, UnityAction onClose = null)
  {
    // The info callback reads data.Stage.ActiveEvent and eventRoomModal.ObjectsToShowInInfoOverlay
    // when it is invoked, not when this method runs, so it sees their values at that moment.
    eventRoomModal.Initialize(data, authModalActions, transitionToScene, betAction, submitAction, CreateCloseAction(wrappedEventRoomModal, onClose), () =>
    {
      ShowEventRoomInfoOverlayModal(data.Stage.ActiveEvent, eventRoomModal.ObjectsToShowInInfoOverlay);
    });
    Open(wrappedEventRoomModal);
  }

  public void ShowClickAnywhereModal(UnityAction onDismiss)
  {
    clickAnywhereModal.Initialize(CreateCloseAction(wrappedClickAnywhereModal), onDismiss);
    Open(wrappedClickAnywhereModal);
  }

  public void HideClickAnywhereModal()
  {
    // Force-closes the click-anywhere wrapper by identity, whether or not it is on top.
    modalView.ForceClose(wrappedClickAnywhereModal);
  }

  public void ShowJDBankModal(User user, RectTransform transformToMinimizeTo, UnityAction showTierUnlockedModal)
  {
    // showTierUnlockedModal passes through untouched; only the close action is built here.
    jdBankModal.Initialize(user, transformToMinimizeTo, showTierUnlockedModal, CreateCloseAction(wrappedJdBankModal));
    Open(wrappedJdBankModal);
  }

  public void ShowCollectibleTierUnlockedModal(CollectibleTier collectibleTier, TopBar topBar, UnityAction submitAction,
                                               UnityAction onDismiss)
  {
    // A new wrapper per call keeps the top bar's soft currency bar shown, with false as the flag,
    // while this modal is open.
    var wrappedModal = new ObjectShowingModal(collectibleTierUnlockedModal, wrappedCollectibleTierUnlockedModal,
                                              new System.Collections.Generic.List<ModalShowableObject> {
                                                new ModalShowableObject(topBar.SoftCurrencyBar.gameObject, false)
                                              });
    // The close action targets the per-call wrapper, not the stored SimpleModal.
    collectibleTierUnlockedModal.Initialize(collectibleTier, topBar, submitAction, onDismiss, CreateCloseAction(wrappedModal));
    Open(wrappedModal);
  }

  public void SetUpCollectibleTierUnlockedModalForFTUE()
  {
    // Only prepares the modal for a later show; it opens nothing on its own.
    collectibleTierUnlockedModal.SetupForCollectibleFirstCompleteSetFTUE();
  }

  public void ShowGoalsModal(User user, TopBar topBar, UnityAction onDismiss)
  {
    // Close action and onDismiss are separate arguments, and onDismiss is not chained into the
    // close.
    goalsModal.Initialize(user, topBar, CreateCloseAction(wrappedGoalsModal), onDismiss);
    Open(wrappedGoalsModal);
  }

  public void ShowStrangerProfileModal(UserProfileData data)
  {
    strangerProfileModal.Initialize(data, CreateCloseAction(wrappedStrangerProfileModal));
    Open(wrappedStrangerProfileModal);
  }

  public void ShowStageMasteryInfoModal(RectTransform transformToMinimizeTo, Stage stage)
  {
    // The object that the modal minimizes to is also the one kept shown, with false as its flag,
    // in a per-call wrapper.
    ObjectShowingModal wrappedModal = new ObjectShowingModal(stageMasteryInfoModal, wrappedStageMasteryInfoModal,
                                                             new System.Collections.Generic.List<ModalShowableObject> {
                                                               new ModalShowableObject(transformToMinimizeTo.gameObject, false)
                                                             });
    stageMasteryInfoModal.Initialize(transformToMinimizeTo, stage, CreateCloseAction(wrappedModal));
    Open(wrappedModal);
  }

  public void ShowFriendPickerModal(User user, FriendPickerModalData data, UnityAction<System.Collections.Generic.List<string>> onChallenge)
  {
    // Argument order differs from the signature: data comes before user in Initialize.
    friendPickerModal.Initialize(data, user, onChallenge, CreateCloseAction(wrappedFriendPickerModal));
    Open(wrappedFriendPickerModal);
  }

  public void BeginPurchaseFlow(Purchase purchase)
  {
    // Every purchase started here reaches the flow with the fixed source "store".
    purchaseFlow.Begin(purchase, "store");
  }

  private void ShowEventRoomInfoOverlayModal(Model.Event activeEvent, System.Collections.Generic.List<ModalShowableObject> objectsToShow)
  {
    // Built per call around the stored SimpleModal, with the objects the event room modal
    // supplied.
    ObjectShowingModal wrappedModal = new ObjectShowingModal(eventRoomInfoOverlayModal, wrappedEventRoomInfoOverlayModal, objectsToShow);
    eventRoomInfoOverlayModal.Initialize(CreateCloseAction(wrappedModal), activeEvent);
    Open(wrappedModal);
    // Logs after Open, so the log follows the push onto the stack.
    JeopardyLogger.ChallengeInfoAppear();
  }

  private void ShowTournamentInfoModal()
  {
    // Reached only through the callback given to the tournament modal; passes null as the second
    // argument.
    tournamentInfoModal.Initialize(CreateCloseAction(wrappedTournamentInfoModal), null);
    Open(wrappedTournamentInfoModal);
  }

  private void Start()
  {
    // Each wrapper receives the component in both argument positions. These fifteen use
    // AnimatedModal with no other layer.
    wrappedConfirmationModal = new AnimatedModal(confirmationModal, confirmationModal);
    wrappedInformationModal = new AnimatedModal(informationModal, informationModal);
    wrappedLeaderboardRewardsModal = new AnimatedModal(leaderboardRewardsModal, leaderboardRewardsModal);
    wrappedRemoteDataConflictModal = new AnimatedModal(remoteDataConflictModal, remoteDataConflictModal);
    wrappedStageLockedModal = new AnimatedModal(stageLockedModal, stageLockedModal);
    wrappedRewardedAdModal = new AnimatedModal(rewardedAdModal, rewardedAdModal);
    wrappedReviewPromptModal = new AnimatedModal(reviewPromptModal, reviewPromptModal);
    wrappedChallengeHistoryModal = new AnimatedModal(challengeHistoryModal, challengeHistoryModal);
    wrappedJdBankModal = new AnimatedModal(jdBankModal, jdBankModal);
    wrappedCurrencyWarnModal = new AnimatedModal(currencyWarnModal, currencyWarnModal);
    wrappedProcessingModal = new AnimatedModal(processingModal, processingModal);
    wrappedConnectionErrorModal = new AnimatedModal(connectionErrorModal, connectionErrorModal);
    wrappedOfferModal = new AnimatedModal(offerModal, offerModal);
    wrappedStageMasteryInfoModal = new AnimatedModal(stageMasteryInfoModal, stageMasteryInfoModal);
    wrappedFriendPickerModal = new AnimatedModal(friendPickerModal, friendPickerModal);

    // loggingmodal wraps animatedmodal below
    wrappedWinStreakModal = new LoggingModal(new AnimatedModal(winStreakModal, winStreakModal), "win_streak_info");

    // These use SimpleModal instead of AnimatedModal; some are wrapped again per call by
    // ObjectShowingModal in their Show methods.
    wrappedEventRoomModal = new SimpleModal(eventRoomModal, eventRoomModal);
    wrappedEventRoomInfoOverlayModal = new SimpleModal(eventRoomInfoOverlayModal, eventRoomInfoOverlayModal);
    wrappedSocialChallengePanelOverlay = new SimpleModal(socialChallengePanelOverlay, socialChallengePanelOverlay);
    wrappedTournamentInfoModal = new SimpleModal(tournamentInfoModal, tournamentInfoModal);
    wrappedCollectibleTierUnlockedModal = new SimpleModal(collectibleTierUnlockedModal, collectibleTierUnlockedModal);
    wrappedValrovanModal = new SimpleModal(valrovanModal, valrovanModal);
    wrappedClickAnywhereModal = new SimpleModal(clickAnywhereModal, clickAnywhereModal);
    wrappedStrangerProfileModal = new SimpleModal(strangerProfileModal, strangerProfileModal);

    // Full-screen modals get both panelView and the topBar field.
    wrappedMailboxModal = new TopBarUsingFullScreenModal(mailboxModal, mailboxModal, panelView, topBar);
    wrappedAchievementsModal = new TopBarUsingFullScreenModal(achievementsModal, achievementsModal, panelView, topBar);
    // For goals, LoggingModal sits inside the full-screen wrapper and receives the raw component,
    // while the component is still passed as the second argument.
    wrappedGoalsModal = new TopBarUsingFullScreenModal(
      new LoggingModal(goalsModal, "goal"), goalsModal, panelView, topBar);

    // loggingmodal wraps the simplemodal wrapping userprofilemodal
    wrappedUserProfileModal = new PanelTogglingModal(new LoggingModal(new SimpleModal(userProfileModal, userProfileModal), "player_profile"), panelView);
    // PanelTogglingModal is the outermost layer for these, with panelView passed in.
    wrappedLeaderboardsModal = new PanelTogglingModal(new SimpleModal(leaderboardsModal, leaderboardsModal), panelView);
    wrappedTournamentModal = new PanelTogglingModal(new SimpleModal(tournamentModal, tournamentModal), panelView);

    // The flows are initialized last, so every wrapper already exists before any flow holds this
    // object.
    purchaseFlow.Init(this);
    authConflictFlow.Init(this);
    clearDataModalFlow.Init(this);
  }

  private void Open(IModal modal)
  {
    // The single point where modals enter modalView's stack.
    modalView.Open(modal);
  }

  private IModalCloseAction CreateCloseAction(IModal wrappedModalToClose, UnityAction doAfter = null)
  {
    // The close action comes from ModalCloseActionFactory; doAfter defaults to null.
    return ModalCloseActionFactory.CreateCloseAction(modalView, wrappedModalToClose, doAfter);
  }

  private IModalCloseAction CreateForceCloseAction(IModal wrappedModalToClose, UnityAction doAfter = null)
  {
    // Builds a ForceModalCloseAction directly instead of going through the factory; used where a
    // modal must close regardless of the stack's usual dismissal.
    return new ForceModalCloseAction(modalView, wrappedModalToClose, doAfter);
  }
}
