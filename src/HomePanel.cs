/*
 * Builds and runs the lobby home screen. Each widget is created from its own prefab instantiator
 * only when its Initialize method is called, and is wired to a callback the caller passes in, so
 * until then its field is null. Initialize loads the set pieces and the backdrop silhouette for
 * the user's last unlocked stage. The stage list is built at the end of the frame, and
 * ShowStageList and HideStageList then switch between it and the main content. OnDestroy unloads
 * the backdrop texture and the set's stage assets, so it needs Initialize to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utilities;

public class HomePanel : Panel, View.ICarouselPanel
{
  [SerializeField] PrefabInstantiator mailboxButtonPrefabber;
  [SerializeField] PrefabInstantiator leaderboardsButtonPrefabber;
  [SerializeField] PrefabInstantiator achievementsButtonPrefabber;
  [SerializeField] PrefabInstantiator goalsButtonPrefabber;
  [SerializeField] PrefabInstantiator rewardedAdButtonPrefabber;
  [SerializeField] StageListSubViewInstantiator stageListSubViewPrefabber;
  [SerializeField] PrefabInstantiator jeopardySetPrefabber;
  [SerializeField] PrefabInstantiator winStreakLabelPrefabber;
  [SerializeField] PrefabInstantiator moneyPotPrefabber;
  [SerializeField] PrefabInstantiator eventBannerTickerPrefabber;
  [SerializeField] PrefabInstantiator avatarPrefabber;
  [SerializeField] PrefabInstantiator reviewButtonPrefabber;
  [SerializeField] GameObject mainContentContainer;
  [SerializeField] Image stageBackdrop;
  [SerializeField] JButton enterStageListButton;
  [SerializeField] StageMasteryStars stageMasteryStars;

  View.MailboxButton mailboxButton;
  View.LeaderboardsButton leaderboardsButton;
  View.AchievementsButton achievementsButton;
  View.GoalsButton goalsButton;
  View.RewardedAdButton rewardedAdButton;
  View.StageListSubView stageListSubView;
  View.DalsalioSet jeopardySet;
  View.WinStreakLabel winStreakLabel;
  View.MoneyPot moneyPot;
  View.EventBannerTicker eventBannerTicker;
  View.HomePanelAvatar homePanelAvatar;
  JButton reviewButton;

  private UnityAction onFocus;
  private Sprite silhouetteSprite;

  private const float START_SCROLL_DIFF_TO_FADE_BG = 0.3f;
  private const float END_SCROLL_DIFF_TO_FADE_BG = 0.8f;

  public View.WinStreakLabel WinStreakLabel
  {
    get { return winStreakLabel; }
  }

  public View.StageListSubView StageListSubView
  {
    get { return stageListSubView; }
  }

  public View.EventBannerTicker EventBannerTicker
  {
    get { return eventBannerTicker; }
  }

  /// <summary>
  /// Refreshes the rewarded ad button only if InitializeRewardedAdButton has created it, then runs
  /// the action set through SetOnFocusAction.
  /// </summary>
  public override void FocusIn() {
    JeopardyLogger.LobbyScreenEnter();

    if (rewardedAdButton != null) {
      rewardedAdButton.UpdateDisplayStatus();
    }

    onFocus.SafeInvoke();
  }

  /// <summary>
  /// Leaving the panel always goes back to the main content. fromUserInput stays false here, so no
  /// carousel dismiss is logged.
  /// </summary>
  public override void FocusOut() {
    HideStageList(null);
  }

  public void Initialize() {
    // The set must exist before SetStageSetAndBackdrop, which loads the stage's assets into it.
    jeopardySet = jeopardySetPrefabber.Instantiate<View.DalsalioSet>();
    jeopardySet.Initialize();

    SetStageSetAndBackdrop();
    enterStageListButton.SetAction(() => ShowStageList());
  }

  public View.MoneyPot InitializeMoneyPot(View.TopBar topBar, UnityAction showJDBankModal) {
    moneyPot = moneyPotPrefabber.Instantiate<View.MoneyPot>();
    moneyPot.Initialize(topBar, showJDBankModal);
    return moneyPot;
  }

  public void InitializeEventBannerTicker() {
    eventBannerTicker = eventBannerTickerPrefabber.Instantiate<View.EventBannerTicker>();
    eventBannerTicker.Initialize();
  }

  public void InitializeWinStreakLabel(UnityAction<RectTransform> showWinStreakModal) {
    winStreakLabel = winStreakLabelPrefabber.Instantiate<View.WinStreakLabel>();
    winStreakLabel.Initialize(showWinStreakModal, Valrovan.Instance.User);
    // Shows or hides the label at once, based on the user's current eligibility.
    UpdateWinStreakLabel();
  }

  public void InitializeMailboxButton(UnityAction openMailboxModal) {
    mailboxButton = mailboxButtonPrefabber.Instantiate<View.MailboxButton>();
    // The container passed in is the instantiator's own GameObject.
    // LobbyNotificationButton.SetActive turns it on and off along with the button.
    mailboxButton.Initialize(openMailboxModal, mailboxButtonPrefabber.gameObject);
  }

  public void InitializeLeaderboardsButton(UnityAction onClick) {
    leaderboardsButton = leaderboardsButtonPrefabber.Instantiate<View.LeaderboardsButton>();
    leaderboardsButton.Initialize(onClick, leaderboardsButtonPrefabber.gameObject);
  }

  public void InitializeAchievementsButton(UnityAction openAchievementsModal) {
    achievementsButton = achievementsButtonPrefabber.Instantiate<View.AchievementsButton>();
    achievementsButton.Initialize(openAchievementsModal, achievementsButtonPrefabber.gameObject);
  }

  public void InitializeUserProfileButton(UnityAction showUserProfileModal) {
    homePanelAvatar = avatarPrefabber.Instantiate<View.HomePanelAvatar>();
    homePanelAvatar.UserProfileButton.SetAction(showUserProfileModal);
  }

  public void InitializeGoalsButton(UnityAction openGoalsModal) {
    // When the feature is off, goalsButton stays null and no prefab is created.
    if (Feature.Disabled("daily_goals")) { return; }

    goalsButton = goalsButtonPrefabber.Instantiate<View.GoalsButton>();
    goalsButton.Initialize(openGoalsModal, goalsButtonPrefabber.gameObject);
  }

  public void InitializeRewardedAdButton(UnityAction<View.RewardedAdButton> showRewardedAdAction) {
    rewardedAdButton = rewardedAdButtonPrefabber.Instantiate<View.RewardedAdButton>();
    // The button is always created, but the ad load is only requested when ads should be shown.
    // CheckAndUpdateState is passed as the load callback so the button can update once the load
    // finishes.
    rewardedAdButton.Initialize(showRewardedAdAction, "lobby");
    if (AdManager.ShouldShowRewardedAds()) {
      AdManager.LoadRewardedAd(rewardedAdButton.CheckAndUpdateState);
    }
  }

  public void InitializeReviewButton(UnityAction openReviewModal) {
    // When the feature is off, reviewButton stays null.
    if (Feature.Disabled("lobby_review_button")) { return; }

    reviewButton = reviewButtonPrefabber.Instantiate<JButton>();
    reviewButton.SetAction(openReviewModal);
  }

  public void InitializeStageListSubView(
    List<Model.Stage> stageModels,
    UnityAction<Model.Stage,
    View.ICarouselPanel> viewStageAction,
    bool unlockingStage,
    UnityAction<RectTransform> showWinStreakModal,
    UnityAction<RectTransform, Model.Stage> showMasteryInfo
  ) {
    // We have to wait for the frame to end currently because the stagesGameObject and
    // winStreakContainerGameObject were not getting positioned correctly otherwise.
    // This means this scene won't get the benefits of PrefabInstantiatorCache.
    this.OnFrameEnd(() => {
      // Until this deferred block runs, stageListSubView is null. Every method that uses it, such
      // as ShowStageList, HideStageList, GetStageInFocus and FocusOnStage, must wait until then.
      stageListSubView = stageListSubViewPrefabber.Instantiate<View.StageListSubView>();
      stageListSubViewPrefabber.Initialize<View.StageListSubView>();
      // The view-stage callback passes this panel in as the carousel. Focus is read lazily through
      // a lambda. The close callback sets fromUserInput so that dismissals made by the user get
      // logged.
      stageListSubView.Initialize(
        stageModels,
        (stage) => viewStageAction(stage, this),
        true,
        () => View.StageHelper.LastUnlockedStageReference(Valrovan.Instance.User),
        () => IsFocused,
        unlockingStage,
        () => HideStageList(fromUserInput: true),
        showWinStreakModal,
        showMasteryInfo
      );

      // The list starts hidden, with the main content showing.
      HideStageList();
    });
  }

  public void UpdateEventBannerTickerBanners(List<EventBannerData> bannerData) {
    eventBannerTicker.UpdateBannersWhenNextPossible(bannerData);
  }

  public void SetOnFocusAction(UnityAction onFocus) {
    this.onFocus = onFocus;
  }

  public View.Stage GetStageInFocus() {
    return stageListSubView.GetStageInFocus();
  }

  public void ShowStageList(UnityAction onComplete = null) {
    // The main content is turned off before the list is shown, and onComplete runs right after
    // Show returns.
    mainContentContainer.SetActive(false);
    stageListSubView.Show();
    onComplete.SafeInvoke();
  }

  /// <summary>
  /// Returns whether the list was open, judged by the main content being inactive. If the list is
  /// open and the user dismisses it, the result is true and a dismiss is logged; a second call
  /// returns false and logs nothing.
  /// </summary>
  public bool HideStageList(UnityAction onComplete = null, bool fromUserInput = false) {
    bool wasHidden = !mainContentContainer.activeSelf;
    mainContentContainer.SetActive(true);
    stageListSubView.Hide();
    onComplete.SafeInvoke();

    if (wasHidden && fromUserInput) {
      JeopardyLogger.LevelCarouselDismiss();
    }

    return wasHidden;
  }

  public void ShowRecentlyUnlockedStage(string stageReference, UnityAction<Model.Stage> onUnlockComplete) {
    // Opens the list first, then has the sub view play the unlock for the given stage.
    ShowStageList(
      onComplete: () => stageListSubView.ShowRecentlyUnlockedStage(stageReference, onUnlockComplete)
    );
  }

  public void ShowRecentlyUnlockedStageContent(UnityAction onComplete) {
    ShowStageList(
      onComplete: () => stageListSubView.ShowStageContentAfterUnlock(onComplete)
    );
  }

  public void PrepareToFocusOnStage() {}

  public void FocusOnStage(string reference, bool animate) {
    stageListSubView.FocusOnStage(reference, animate);
  }

  /// <summary>
  /// Refreshes the user's win streak info before checking eligibility against the last unlocked
  /// stage, with special stages counted.
  /// </summary>
  void UpdateWinStreakLabel() {
    var user = Valrovan.Instance.User;
    user.UpdateWinStreakInfoIfRequired();

    var lastUnlockedStage = StageStore.LastUnlockedStage(user.Level, includeSpecial: true);
    var isWinStreakEligible = WinStreakStore.EligibleForWinStreak(lastUnlockedStage, user);

    winStreakLabel.SetActive(isWinStreakEligible);
  }

  void SetStageSetAndBackdrop() {
    Model.Stage lastUnlockedStage = StageStore.LastUnlockedStage(Valrovan.Instance.User.Level, includeSpecial: true);
    jeopardySet.LoadAssetsForStage(lastUnlockedStage);

    // Destroys the silhouette sprite from any earlier call before replacing it, so repeated calls
    // don't pile up sprites.
    if (silhouetteSprite) { Destroy(silhouetteSprite);  }
    silhouetteSprite = lastUnlockedStage.Silhouette();

    // Unloads the old backdrop texture only when the new silhouette uses a different texture.
    // Unloading a texture that is still in use would blank the backdrop.
    if (stageBackdrop.sprite != null && stageBackdrop.sprite.texture != silhouetteSprite.texture) {
      ReleaseStageBackdropResource();
    }
    // Alpha8 textures are tinted black. Other formats get white, which leaves their colours
    // unchanged.
    stageBackdrop.color = silhouetteSprite.texture.format == TextureFormat.Alpha8
      ? Color.black
      : Color.white;
    stageBackdrop.sprite = silhouetteSprite;

    stageBackdrop.gameObject.SetActive(true);
    enterStageListButton.gameObject.SetActive(true);

    // The mastery stars are set up, without sparkle, only for stages eligible for mastery.
    if (lastUnlockedStage.IsEligibleForStageMastery) {
      stageMasteryStars.Initialize(lastUnlockedStage.Stats.MasteryTierCompleted, sparkle: false);
    }
  }

  void ReleaseStageBackdropResource() {
    // Checks both the Image and its sprite, since this also runs during destruction, when no
    // sprite may ever have been set.
    if (stageBackdrop != null && stageBackdrop.sprite != null) {
      Resources.UnloadAsset(stageBackdrop.sprite.texture);
    }
  }

  void OnDestroy() {
    ReleaseStageBackdropResource();
    jeopardySet.UnloadAssetsForStage();
  }
}
