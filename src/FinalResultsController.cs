/*
 * Runs the end-of-game results screen. Initialize stores the lobby, replay, save-streak and
 * challenge callbacks once; each Enable instantiates a FinalResultsView and hands it the steps it
 * calls back into. After the currency animations finish, a level-up modal and then a review prompt
 * are shown where they apply, each step passing onComplete to the next until the view animator
 * continues. When the results carry a challenge to send, challenge data loads in the background so
 * the friend picker can mark friends already challenged or open to a rematch; OnDisable removes
 * the store event handlers.
 */
using System.Collections.Generic;
using Model;
using Store;
using Game;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View;
using MailboxMessage = Model.MailboxMessage;

public class FinalResultsController : BaseController
{
  [SerializeField] LevelUpModal levelUpModal;
  [SerializeField] ReviewPromptModal reviewPromptModal;
  [SerializeField] ItemClaimModal itemClaimModal;
  [SerializeField] FriendPickerModal friendPickerModal;
  [SerializeField] LeaderboardRankChangeModal rankChangeModal;
  [SerializeField] WinStreakModal winStreakModal;
  [SerializeField] WinStreakEndedModal winStreakEndedModal;
  [SerializeField] PrefabInstantiator viewInstantiator;

  UnityAction backToLobbyAction;
  UnityAction replayAction;
  UnityAction<UnityAction> showSaveWinStreakModalAction;
  UnityAction<UnityAction, MailboxMessage, UnityAction> showReviewRewardModalAction;
  UnityAction showChallengeResultsModal;
  TopBar topBar;
  /// <summary>
  /// Set on each Enable: LevelUnlock queues a review action for the lobby, while HighScore and
  /// WinStreak show the prompt on this screen.
  /// </summary>
  ReviewPromptManager.ShowPromptTrigger showReviewPromptTrigger;
  /// <summary>
  /// Null until a challenge load succeeds; whether it is set decides what data the friend picker
  /// gets.
  /// </summary>
  ChallengeLoadPayload payload;
  FinalResultsData data;
  FinalResultsView view;
  /// <summary>
  /// Filled lazily from payload, or started empty when there is none, then extended on each
  /// successful send so the prompt can hide once every picker friend has been challenged.
  /// </summary>
  List<string> challengedFbIds;
  /// <summary>
  /// The friends chosen in the latest SendChallenge; they are added to challengedFbIds only when
  /// the send result reports success.
  /// </summary>
  List<string> fbIdsToChallenge;

  public RectTransform RewardsJDIconRectTransform { get { return view.Animator.RewardsJDIconRectTransform; } }

  public void Initialize(
    UnityAction backToLobbyAction,
    UnityAction replayAction,
    UnityAction<UnityAction> showSaveWinStreakModalAction,
    UnityAction showChallengeResultsModal,
    TopBar topBar
  ) {
    this.backToLobbyAction = backToLobbyAction;
    this.replayAction = replayAction;
    this.showSaveWinStreakModalAction = showSaveWinStreakModalAction;
    this.showChallengeResultsModal = showChallengeResultsModal;
    this.topBar = topBar;
    rankChangeModal.Initialize(Valrovan.Instance.User);
  }

  public void Enable(Game.Logic model, IMode gameMode, FinalResultsData data)
  {
    this.data = data;
    // A new view is instantiated on every Enable.
    view = viewInstantiator.Instantiate<FinalResultsView>();
    view.SetTopBar(topBar);
    view.InitializeRewardsCollectibleTier(data.CollectiblesGranted, data.InitialCollectibleTier);

    showReviewPromptTrigger = ReviewPromptManager.ShouldShowPromptAtEndOfGame(model.User, data);
    if (showReviewPromptTrigger == ReviewPromptManager.ShowPromptTrigger.LevelUnlock) {
      ActionStore.Queue("lobby", ActionType.ReviewPromptModal, LobbyController.ACTION_PRIORITY_REVIEW_PROMPT);
    }

    view.Initialize(
      data,
      backToLobbyAction,
      replayAction,
      ShowChallengeResultsModalIfApplicable,
      ShowApplicableWinStreakModal,
      ShowRankChange,
      ShowFriendPickerModal,
      gameMode.Replayable
    );

    // Level-up and review run only after the currency animations, and Continue resumes the
    // animator once both are done or skipped.
    view.Animator.FinalResultsCurrencyAnimationsFinished.AddListener(() =>
    {
      ShowLevelUpModalIfApplicable(data.PlayerLevelUpData, () => view.Animator.Continue());
    });

    // Challenge setup happens only when there is a challenge to send.
    if (data.ChallengeDatumToSend != null) {
      friendPickerModal.Initialize(fbIds => SendChallenge(fbIds, data.ChallengeDatumToSend));
      ChallengeStore.ChallengeLoadSuccessEvent += OnChallengesLoad;
      ChallengeStore.ChallengeLoadFailEvent += OnChallengesFail;
      ChallengeStore.LoadChallenges();
    }
  }

  public void Disable()
  {
    view.gameObject.SetActive(false);
  }

  public void OnSendChallengeResult(bool success)
  {
    if (!success) {
      return;
    }

    // With ChallengeSent the prompt text is shown; otherwise the chosen friends join the
    // challenged list, and the prompt hides once every friend in the picker is in it.
    if (data.ChallengePromptType == View.FinalResultsChallengePromptType.ChallengeSent) {
      view.ShowChallengePromptText();
    } else {
      if (challengedFbIds == null) {
        // If challenge data has not arrived yet, the tally starts from an empty list.
        challengedFbIds = payload != null ? payload.GetChallengedFbIds() : new List<string>();
      }
      challengedFbIds.AddRange(fbIdsToChallenge);
      if (friendPickerModal.FriendFbIds.IsSubsetOf(challengedFbIds)) {
        view.HideChallengePrompt();
      }
    }
  }

  void ShowLevelUpModalIfApplicable(LevelUpData? levelUpData, UnityAction onComplete)
  {
    if (!levelUpData.HasValue) {
      ShowReviewPromptIfApplicable(onComplete);
      return;
    }

    view.HideValrovanImage();
    levelUpModal.SetTopBar(topBar);

    ShowModal<LevelUpData>(
      levelUpModal,
      levelUpData.Value,
      new Dictionary<ModalAction, UnityAction> {
        { ModalAction.Submit, () => {
          levelUpModal.Dismissability = Modal.DismissabilityType.Dismissable;
          HideModal();
          view.UnhideValrovanImage();
          // The chain always moves on to the review step, which calls onComplete itself.
          ShowReviewPromptIfApplicable(onComplete);
        } }
      }
    );
  }

  void ShowReviewPromptIfApplicable(UnityAction onComplete)
  {
    // Only HighScore and WinStreak show the prompt here; any other trigger, including LevelUnlock,
    // which was queued for the lobby, goes straight to onComplete.
    if (showReviewPromptTrigger != ReviewPromptManager.ShowPromptTrigger.HighScore &&
        showReviewPromptTrigger != ReviewPromptManager.ShowPromptTrigger.WinStreak) {
          onComplete();
          return;
    }

    view.HideValrovanImage();
    ShowModal<ReviewPromptManager.ShowPromptTrigger>(
      reviewPromptModal,
      showReviewPromptTrigger,
      new Dictionary<ModalAction, UnityAction> {
        { ModalAction.Close, () => {
          HideSpecificModal(reviewPromptModal);
          view.UnhideValrovanImage();
          onComplete();
        } },
        { ModalAction.Submit, () => {
          // Submit opens the review page, then does the same cleanup as Close.
          Application.OpenURL(AppStore.ReviewResultsUrl);
          HideSpecificModal(reviewPromptModal);
          view.UnhideValrovanImage();
          onComplete();
        } }
      }
    );
  }

  void ShowApplicableWinStreakModal(UnityAction onClose)
  {
    // Ineligible games skip to onClose; a win shows the streak, a loss offers to save it when
    // allowed, and otherwise the ended streak is announced.
    if (!data.EligibleForWinStreak) {
      onClose.SafeInvoke();
      return;
    }

    if (data.PlayerWon) {
      ShowWinStreakModal(onClose);
    } else if (data.CanSaveWinStreak) {
      showSaveWinStreakModalAction(onClose);
    } else {
      ShowWinStreakEndedModal(onClose);
    }
  }

  void ShowWinStreakModal(UnityAction onClose)
  {
    User user = Valrovan.Instance.User;
    // The reward flag is true only when this game granted at least one streak reward.
    var modalData = new WinStreakModalData(
      WinStreakStore.GetAllRewards(),
      data.CurrentWinStreak,
      user.HighestWinStreakRewardGranted,
      user.WinStreakExpiry,
      true,
      data.WinStreakRewards != null  && data.WinStreakRewards.Count > 0,
      topBar
    );

    ShowModal<WinStreakModalData>(
      winStreakModal,
      modalData,
      new Dictionary<ModalAction, UnityAction> {
        { ModalAction.Close, () =>
          {
            HideSpecificModal(winStreakModal);
            // Each granted reward is logged when the modal closes, not when it opens.
            if (data.WinStreakRewards != null) {
              foreach (Reward reward in data.WinStreakRewards) {
                JeopardyLogger.WinStreakRewardsGiven(data.Stage, reward.RewardReference, reward.Quantity);
              }
            }
            onClose.SafeInvoke();
          }
        }
      }
    );
  }

  void ShowWinStreakEndedModal(UnityAction onClose)
  {
    // With no previous streak there is nothing to report as ended, so the modal is skipped.
    if (data.PreviousWinStreak == 0) {
      onClose.SafeInvoke();
      return;
    }

    ShowModal<int>(
      winStreakEndedModal,
      data.PreviousWinStreak,
      new Dictionary<ModalAction, UnityAction> {
        { ModalAction.Close, () =>
          {
            HideSpecificModal(winStreakEndedModal);
            onClose.SafeInvoke();
          }
        }
      }
    );
  }

  void ShowFriendPickerModal()
  {
    // The top bar slides away while the picker is open and returns on close or when a challenge is
    // sent.
    topBar.SetSlideSpeed(3);
    topBar.QueueHide();
    topBar.Animate();

    FriendPickerModalData modalData;
    // With loaded challenge data the picker gets already-challenged and rematchable friends;
    // without it, only score and stage.
    if (payload != null) {
      List<string> rematchableFbIds = GetRematchableFbIds();
      modalData = new FriendPickerModalData(challengedFbIds, rematchableFbIds, data.Score, data.Stage);
    } else {
      modalData = new FriendPickerModalData(data.Score, data.Stage);
    }

    ShowModal<FriendPickerModalData>(
      friendPickerModal,
      modalData,
      new Dictionary<ModalAction, UnityAction> {
        { ModalAction.Close, () => {
          HideModal();
          topBar.QueueShow();
          topBar.Animate();
        } }
      }
    );
  }

  void SendChallenge(List<string> fbIds, ChallengeDatum challengeDatum)
  {
    HideSpecificModal(friendPickerModal);
    topBar.QueueShow();
    topBar.Animate();
    JeopardyLogger.ChallengeCreateButtonClick("game_end");
    fbIdsToChallenge = fbIds;
    // An empty or undefined selection just closes the picker and sends nothing, though
    // fbIdsToChallenge is still replaced.
    if (fbIds.IsDefinedAndHasElements()) {
      ChallengeStore.SendChallenges(fbIds, challengeDatum);
      showChallengeResultsModal();
    }
  }

  private void OnChallengesLoad(ChallengeLoadPayload payload)
  {
    this.payload = payload;
    // If the picker is already open when the data arrives, its challenged and rematchable lists
    // are updated in place.
    if (friendPickerModal.gameObject.activeSelf) {
      List<string> rematchableFbIds = GetRematchableFbIds();
      friendPickerModal.UpdateChallengedIds(challengedFbIds, rematchableFbIds);
    }
  }

  private void OnChallengesFail()
  {
    friendPickerModal.OnLoadChallengeIdsFail();
  }

  private List<string> GetRematchableFbIds()
  {
    // Needs payload; challengedFbIds is taken from it only when no earlier call has set it, so
    // friends added by sends are kept.
    if (challengedFbIds == null) {
      challengedFbIds = payload.GetChallengedFbIds();
    }
    return ChallengeResultsHelper.GetRematchableFbIds(
      payload.CompletedChallenges,
      challengedFbIds,
      AuthenticationStore.GetFacebookId()
    );
  }

  private void ShowRankChange(VisibleRankChange rankChange, UnityAction onComplete)
  {
    ShowModal<VisibleRankChange>(
      rankChangeModal,
      rankChange,
      new Dictionary<ModalAction, UnityAction> {
        { ModalAction.Close, () =>
          {
            HideModal();
            onComplete.SafeInvoke();
          }
        }
      }
    );
  }

  private void ShowChallengeResultsModalIfApplicable()
  {
    if (data.ChallengePromptType == FinalResultsChallengePromptType.ChallengeSent) {
      showChallengeResultsModal();
    }
  }

  void OnDisable()
  {
    ChallengeStore.ChallengeLoadSuccessEvent -= OnChallengesLoad;
    ChallengeStore.ChallengeLoadFailEvent -= OnChallengesFail;
  }
}
