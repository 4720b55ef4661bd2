/*
 * Builds and drives the social challenges screen. Initialize stores the owner's callbacks,
 * computes the highest unlocked stage once, and creates the header, initiate, today and no-friends
 * segments plus an auth overlay. It then calls Populate, which also runs on PreFocusIn and after a
 * successful login. Populate reads the Facebook auth status, resets the shared segments to their
 * pre-auth state and, only when fully authorized, shows a loading message and asks ChallengeStore
 * to load challenges. Load results come back through ChallengeStore events subscribed in Start and
 * removed in OnDestroy: success fills the today segment and the notification bubble, failure shows
 * an error message.
 */
using System;
using System.Collections.Generic;


using Game;

using Model;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Utilities;

using View;
using Stage = Model.Stage;

  public class SocialChallengesPanel : Panel
  {
    [SerializeField] private PrefabInstantiator authRequiredPrefabber;
    [SerializeField] private PrefabInstantiator headerSegmentPrefabber;
    [SerializeField] private PrefabInstantiator initiateSegmentPrefabber;
    [SerializeField] private PrefabInstantiator todaySegmentPrefabber;
    [SerializeField] private PrefabInstantiator noFriendsSegmentPrefabber;

    [SerializeField] private LayoutElement todaySegmentContainer;

    [SerializeField] private ScrollRect scrollableContent;
    [SerializeField] private GameObject mainContentContainer;
    [SerializeField] private GameObject infoMessageContainer;
    [SerializeField] private Text infoMessage;

    /// <summary>
    /// Created in InitializePanelSegments and InitializeAuthRequiredOverlay, so these stay null
    /// until Initialize has run, and every Populate path dereferences them.
    /// </summary>
    private AuthRequiredOverlay authRequiredOverlay;
    private SocialChallengeHeaderSegment headerSegment;
    private SocialChallengeTodaySegment todaySegment;
    private SocialChallengeInitiateSegment initiateSegment;

    private UnityAction<ChallengeHistoryModalData> showChallengeHistoryModal;
    private UnityAction<string, Challenge> enterChallenge;
    private UnityAction openInfoOverlay;
    private UnityAction<FriendPickerModalData> showFriendPickerModal;
    private UnityAction startJourneyModeMatch;

    private TimeSpan lastChallengeTimeRemaining;

    /// <summary>
    /// Set only in Initialize from the user's level at that moment, then reused by the initiate
    /// segment, the friend picker data and the journey-mode match.
    /// </summary>
    private Stage highestUnlockedStage;

    /// <summary>
    /// Supplied by the owner and polled every frame by HideAuthOverlayContentIfModalShowing.
    /// </summary>
    private Func<int> getNumberOfModalsOnStack;

    /// <summary>
    /// Cached result of the last UpdateAuthStatus; FocusIn and Populate branch on it rather than
    /// querying the status again.
    /// </summary>
    private bool authorized;

    /// <summary>
    /// Refreshing before focus means a login or logout made elsewhere is picked up when the panel
    /// comes back.
    /// </summary>
    public override void PreFocusIn()
    {
      Populate();
    }

    public override void FocusIn()
    {
      JeopardyLogger.ChallengesScreenEnter();

      // When not yet authorized, the first-view overlay waits until PopulatePostAuth runs after a
      // successful load.
      if (authorized)
      {
        ShowFTUEModalIfEligible();
      }
    }

    public void Initialize(
      UnityAction<ChallengeHistoryModalData> showChallengeHistoryModal,
      UnityAction<string, Challenge> enterChallenge,
      UnityAction showInfoOverlay,
      UnityAction<FriendPickerModalData> showFriendPickerModal,
      UnityAction startJourneyModeMatch,
      Func<int> getNumberOfModalsOnStack,
      AuthenticationModalActions authModalActions,
      UnityAction<string> transitionToScene
    )
    {
      this.getNumberOfModalsOnStack = getNumberOfModalsOnStack;

      this.showChallengeHistoryModal = showChallengeHistoryModal;
      this.enterChallenge = enterChallenge;
      this.showFriendPickerModal = showFriendPickerModal;
      this.startJourneyModeMatch = startJourneyModeMatch;
      this.openInfoOverlay = showInfoOverlay;

      // The user is read from the singleton once; a later level-up does not change
      // highestUnlockedStage until Initialize runs again.
      User user = Valrovan.Instance.User;
      this.highestUnlockedStage = StageStore.LastUnlockedStage(user.Level);

      // Order matters: segments and overlay must exist before Populate, which calls into
      // headerSegment and authRequiredOverlay.
      InitializePanelSegments(user);
      InitializeAuthRequiredOverlay(authModalActions, transitionToScene);

      // Clears any leftover message first; Populate may replace it with the loading message
      // straight away.
      HideInfoMessage();
      Populate();
    }

    private void InitializePanelSegments(User user)
    {
      headerSegment = headerSegmentPrefabber.Instantiate<SocialChallengeHeaderSegment>();
      headerSegment.Initialize(openInfoOverlay);

      // Without the solo_challenge_mode flag the button starts a journey-mode match; with it, the
      // button opens the friend picker instead. The initiate segment reads the same flag to choose
      // which of its two buttons is visible.
      UnityAction initiateButtonAction = new UnityAction(this.StartJourneyModeMatch);
      if (Feature.Enabled("solo_challenge_mode"))
      {
        initiateButtonAction = new UnityAction(this.ShowFriendPickerModal);
      }

      initiateSegment = initiateSegmentPrefabber.Instantiate<SocialChallengeInitiateSegment>();
      initiateSegment.Initialize(initiateButtonAction, highestUnlockedStage, user);

      todaySegment = todaySegmentPrefabber.Instantiate<SocialChallengeTodaySegment>();
      // The height setter lets the today segment resize the LayoutElement that holds it as entries
      // are added or cleared.
      todaySegment.Initialize(  showChallengeHistoryModal, enterChallenge, this.SetTodaySegmentContainerHeight);

      // The returned instance is not kept; its visibility is toggled later through the prefabber's
      // own game object.
      noFriendsSegmentPrefabber.Instantiate<Transform>();
    }

    private void InitializeAuthRequiredOverlay(AuthenticationModalActions authModalActions, UnityAction<string> transitionToScene)
    {
      authRequiredOverlay = authRequiredPrefabber.Instantiate<AuthRequiredOverlay>();
      // Successful login goes through OnSuccessfulAuth, which re-runs Populate so the overlay
      // hides and challenges load.
      authRequiredOverlay.Initialize(SocialPlatform.Facebook, new Translateable("challenge_mode.auth_required.title"),
        new Translateable("challenge_mode.auth_required.body"), ValrovanEmotion.TwoThumbsUp, authModalActions, transitionToScene,
        () =>
        {
          OnSuccessfulAuth();
        }, true);
    }

    private void OnSuccessfulAuth()
    {
      Populate();
    }

    private void Populate()
    {
      UpdateAuthStatus();
      PopulatePreAuth();

      if (authorized)
      {
        FetchChallenges();
      }
    }

    private void UpdateAuthStatus()
    {
      // Only FullyAuthorized counts; any other status keeps the overlay visible and skips the
      // challenge load.
      authorized = FacebookHelper.GetAuthStatus() == FacebookAuthStatus.FullyAuthorized;

      if (authorized)
      {
        authRequiredOverlay.Hide();
      } 
      else
      {
        authRequiredOverlay.Show();
        // The login-click log action is added to the auth button on every unauthorized refresh.
        authRequiredOverlay.AddActionToAuthButton(
          JeopardyLogger.ChallengeFacebookLoginButtonClick
        );
      }
    }

    /// <summary>
    /// Scrolling stays off until challenges arrive, and both friend-dependent segments are hidden
    /// until PopulatePostAuth decides which one applies.
    /// </summary>
    private void PopulatePreAuth()
    {
      // populate and hide modules that are shared pre/post auth
      scrollableContent.vertical = false;
      headerSegment.PopulatePreAuth();

      initiateSegmentPrefabber.gameObject.SetActive(false);
      noFriendsSegmentPrefabber.gameObject.SetActive(false);
    }

    private void FetchChallenges()
    {
      ShowInfoMessage("challenge_mode.loading");
      // Nothing is returned here; the outcome arrives through OnChallengesLoad or
      // OnChallengesFailToLoad, subscribed in Start.
      ChallengeStore.LoadChallenges();
    }

    private void OnChallengesLoad(ChallengeLoadPayload payload)
    {
      HideInfoMessage();
      PopulatePostAuth(payload);
    }

    /// <summary>
    /// The main content stays hidden behind the message, so the stale list is not shown.
    /// </summary>
    private void OnChallengesFailToLoad()
    {
      ShowInfoMessage("challenge_mode.failed_to_load");
    }

    private void PopulatePostAuth(ChallengeLoadPayload payload)
    {
      // populate and hide modules that are shared pre/post auth
      scrollableContent.vertical = true;
      // The load can finish while the panel is not focused; in that case the first-view overlay
      // waits for FocusIn.
      if (IsFocused)
      {
        ShowFTUEModalIfEligible();
      }
      
      headerSegment.PopulatePostAuth();
      // With a friend count of 0 only the no-friends segment is shown; with 3, only the initiate
      // segment.
      initiateSegmentPrefabber.gameObject.SetActive(FriendTracker.LatestFriendCount > 0);
      noFriendsSegmentPrefabber.gameObject.SetActive(FriendTracker.LatestFriendCount == 0);

      //populate today segment
      PopulateTodaySegment(payload);
    }

    /// <summary>
    /// Opens the info overlay and records one step of progress under the first-view achievement
    /// key.
    /// </summary>
    private void ShowFTUEModalIfEligible()
    {
      if(AchievementHelper.EligibleForFirstSocialChallengePanelView())
      {
        openInfoOverlay();
        AchievementHelper.AddProgress("social_challenge_panel_first_view", 1);
      }
    }

    /// <summary>
    /// Entries are ordered inbound, then outbound, then completed, and the bubble counts inbound
    /// only: 2 inbound, 1 outbound and 3 completed give 6 rows and a bubble of 2.
    /// </summary>
    private void PopulateTodaySegment(ChallengeLoadPayload payload)
    {
      User playerUser = Valrovan.Instance.User;

      List<SocialPanelChallengeEntry.EntryData> todaySegmentEntryData = new List<SocialPanelChallengeEntry.EntryData>();
      List<SocialPanelChallengeEntry.EntryData> inboundData = BuildViewDataForInboundChallenges(payload, playerUser);
      List<SocialPanelChallengeEntry.EntryData> outboundData = BuildViewDataForOutboundChallenges(payload, playerUser);
      List<SocialPanelChallengeEntry.EntryData> completedData = BuildViewDataForCompletedChallenges(payload, playerUser);

      todaySegmentEntryData.AddRange(inboundData);
      todaySegmentEntryData.AddRange(outboundData);
      todaySegmentEntryData.AddRange(completedData);

      todaySegment.Populate(todaySegmentEntryData, payload.GetChallengedFbIds());

      SetNotificationBubble(inboundData.Count);
    }

    /// <summary>
    /// A sender with no completed result against the player gives InboundChallenge; any earlier
    /// result gives InboundRematch with the opponent's second flag set. The player's flag is false
    /// in both cases.
    /// </summary>
    private List<SocialPanelChallengeEntry.EntryData> BuildViewDataForInboundChallenges(ChallengeLoadPayload payload, User playerUser)
    {
      string playerFbId = playerUser.FacebookId;
      List<SocialPanelChallengeEntry.EntryData> entryDataList = new List<SocialPanelChallengeEntry.EntryData>();

      foreach (Challenge pendingInboundChallenge in payload.PendingInboundChallenges)
      {
        ChallengeResult challengeHistoryWithOpponent = ChallengeResultsHelper
          .MostRecentResultByOpponent(payload.CompletedChallenges, playerFbId, pendingInboundChallenge.SenderFbId);

        SocialPanelChallengeEntry.PlayerData playerData;
        SocialPanelChallengeEntry.OpponentData opponentData;
        SocialPanelChallengeEntry.EntryType entryType;

        if (challengeHistoryWithOpponent == null)
        {
          entryType = SocialPanelChallengeEntry.EntryType.InboundChallenge;
          playerData = new SocialPanelChallengeEntry.PlayerData(playerUser, false);
          opponentData = new SocialPanelChallengeEntry.OpponentData(pendingInboundChallenge.SenderFbId, false, pendingInboundChallenge.SenderEquippedTitle);
        }
        else
        {
          entryType = SocialPanelChallengeEntry.EntryType.InboundRematch;
          playerData = new SocialPanelChallengeEntry.PlayerData(playerUser, false);
          opponentData = new SocialPanelChallengeEntry.OpponentData(pendingInboundChallenge.SenderFbId, true, pendingInboundChallenge.SenderEquippedTitle);
        }

        string stageReference = pendingInboundChallenge.ChallengeDatum.StageReference;
        entryDataList.Add(new SocialPanelChallengeEntry.EntryData(entryType, playerData, opponentData, stageReference, pendingInboundChallenge));
      }

      return entryDataList;
    }

    /// <summary>
    /// Every outbound entry is PendingChallenge; history with the receiver only sets the player's
    /// flag, and the opponent's flag is always false.
    /// </summary>
    private List<SocialPanelChallengeEntry.EntryData> BuildViewDataForOutboundChallenges(ChallengeLoadPayload payload, User playerUser)
    {
      string playerFbId = playerUser.FacebookId;
      List<SocialPanelChallengeEntry.EntryData> entryDataList = new List<SocialPanelChallengeEntry.EntryData>();

      foreach (Challenge pendingOutboundChallenge in payload.PendingOutboundChallenges)
      {
        ChallengeResult challengeHistoryWithOpponent = ChallengeResultsHelper
          .MostRecentResultByOpponent(payload.CompletedChallenges, playerFbId, pendingOutboundChallenge.ReceiverFbId);

        bool thereIsChallengeHistoryWithOpponent = challengeHistoryWithOpponent != null;

        SocialPanelChallengeEntry.PlayerData playerData = new SocialPanelChallengeEntry.PlayerData(playerUser, thereIsChallengeHistoryWithOpponent);
        SocialPanelChallengeEntry.OpponentData opponentData = new SocialPanelChallengeEntry.OpponentData(
          pendingOutboundChallenge.ReceiverFbId, false, pendingOutboundChallenge.ReceiverEquippedTitle
        );
        string stageReference = pendingOutboundChallenge.ChallengeDatum.StageReference;

        SocialPanelChallengeEntry.EntryData entryData = new SocialPanelChallengeEntry.EntryData(
          SocialPanelChallengeEntry.EntryType.PendingChallenge,
          playerData, opponentData, stageReference, pendingOutboundChallenge
        );

        entryDataList.Add(entryData);
      }

      return entryDataList;
    }

    /// <summary>
    /// Results are collapsed to one per opponent, then opponents that already have a pending
    /// challenge (GetChallengedFbIds) are dropped so no one is listed twice.
    /// </summary>
    private List<SocialPanelChallengeEntry.EntryData> BuildViewDataForCompletedChallenges(ChallengeLoadPayload payload, User playerUser)
    {
      string playerFbId = playerUser.FacebookId;
      List<SocialPanelChallengeEntry.EntryData> entryDataList = new List<SocialPanelChallengeEntry.EntryData>();

      List<ChallengeResult> challengesWithNewFormat = ChallengeResultsHelper.ResultsCollapsedByOpponent(payload.CompletedChallenges, playerFbId);
      List<ChallengeResult> eligibleChallenges = ChallengeResultsHelper.ResultsExcludingFbIds(challengesWithNewFormat.ToArray(), payload.GetChallengedFbIds(), playerFbId);

      foreach (ChallengeResult completedChallenge in eligibleChallenges)
      {
        // Winner flags are set only for results created since last midnight: a win from yesterday
        // leaves both flags false.
        bool challengeCompletedToday = completedChallenge.CreatedAt >= SystemTime.LastMidnight;

        SocialPanelChallengeEntry.PlayerData playerData = new SocialPanelChallengeEntry.PlayerData(
          playerUser,
          challengeCompletedToday && playerFbId == completedChallenge.WinnerFbId
        );

        string challengeOpponentFbId = completedChallenge.GetOpponentFbId(playerFbId);
        string challengeOpponentTitle = completedChallenge.GetOpponentTitle(playerFbId);

        SocialPanelChallengeEntry.OpponentData opponentData = new SocialPanelChallengeEntry.OpponentData(
          challengeOpponentFbId,
          challengeCompletedToday && challengeOpponentFbId == completedChallenge.WinnerFbId,
          challengeOpponentTitle
        );

        // A null challenge leaves these rows with nothing to enter.
        SocialPanelChallengeEntry.EntryData entryData = new SocialPanelChallengeEntry.EntryData(
          SocialPanelChallengeEntry.EntryType.NoActionsPending, playerData, opponentData, completedChallenge.StageReference, null
        );

        entryDataList.Add(entryData);
      }

      return entryDataList;
    }

    /// <summary>
    /// Swaps the main content for a single translated message; HideInfoMessage reverses it.
    /// </summary>
    private void ShowInfoMessage(string translationKey)
    {
      this.mainContentContainer.gameObject.SetActive(false);
      this.infoMessageContainer.gameObject.SetActive(true);
      this.infoMessage.text = TranslationStore.GetTranslation(translationKey);
    }

    private void HideInfoMessage()
    {
      this.mainContentContainer.gameObject.SetActive(true);
      this.infoMessageContainer.gameObject.SetActive(false);
    }

    private void SetNotificationBubble(int count)
    {
      // The bubble's cap comes from the settings key and is passed with the count to the
      // two-argument overload.
      SetNotificationBubble(count, SettingsStore.GetInt("social_panel.notification_bubble.max"));
    }

    private void SetTodaySegmentContainerHeight(float newHeight)
    {
      // Setting minHeight makes the parent layout reserve the segment's full height.
      this.todaySegmentContainer.minHeight = newHeight;
    }

    private void Update()
    {
      HideAuthOverlayContentIfModalShowing();
    }

    private void HideAuthOverlayContentIfModalShowing()
    {
      // Skipped while the overlay is missing or inactive, which also covers the time before
      // Initialize has run.
      if (this.authRequiredOverlay == null || this.authRequiredOverlay.gameObject.activeSelf == false) return;

      // The ShowingContent checks make this act only on a change: content hides when the first
      // modal opens and returns when the stack empties, rather than being toggled every frame.
      if (getNumberOfModalsOnStack() > 0 && this.authRequiredOverlay.ShowingContent == true)
      {
        authRequiredOverlay.HideContent();
        return;
      }

      if (getNumberOfModalsOnStack() == 0 && this.authRequiredOverlay.ShowingContent == false)
      {
        authRequiredOverlay.ShowContent();
      }
    }

    /// <summary>
    /// Reached only when solo_challenge_mode is enabled; it uses the payload from the last
    /// challenge load to mark friends already challenged and those open to a rematch.
    /// </summary>
    private void ShowFriendPickerModal()
    {
      ChallengeLoadPayload payload = ChallengeStore.PreviousLoadPayload;
      List<string> challengedFbIds = payload.GetChallengedFbIds();
      List<string> rematchableFbIds = ChallengeResultsHelper.GetRematchableFbIds(payload.CompletedChallenges, challengedFbIds, AuthenticationStore.GetFacebookId());
      FriendPickerModalData data = new FriendPickerModalData(challengedFbIds, rematchableFbIds, -1, this.highestUnlockedStage);
      showFriendPickerModal(data);
    }

    private void StartJourneyModeMatch()
    {
      // The game parameters must be set on the singleton before the owner's callback runs, so the
      // match launches at the highest unlocked stage with the challenge-mode launch location.
      Valrovan.Instance.CurrentGameParameters = new Parameters(this.highestUnlockedStage, Parameters.LaunchLocations.ChallengeMode);
      this.startJourneyModeMatch();
    }

    private void Start()
    {
      // ChallengeStore's events are static, so the matching removals in OnDestroy stop them
      // calling a destroyed panel.
      ChallengeStore.ChallengeLoadSuccessEvent += this.OnChallengesLoad;
      ChallengeStore.ChallengeLoadFailEvent += this.OnChallengesFailToLoad;
    }

    private void OnDestroy()
    {
      ChallengeStore.ChallengeLoadSuccessEvent -= this.OnChallengesLoad;
      ChallengeStore.ChallengeLoadFailEvent -= this.OnChallengesFailToLoad;
    }
  }
