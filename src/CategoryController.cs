/*
 * Drives the category board for one round by wiring a CategoryView to the game Logic and passing
 * the caller's selection, forfeit and purchase callbacks through. It also manages the category
 * shuffle and its rewarded-ad discount. Initialize must run before Enable, since Enable uses the
 * model, mode, logger and shuffle logic it stores. Enable builds the board once; on a new round it
 * reloads categories, resets shuffle pricing and rolls whether the ad button may appear, and the
 * view's show callback then checks first-time tips. ShuffleCategories charges the current cost,
 * offers an impulse purchase if that fails, and otherwise swaps categories during the view's
 * animation.
 */
using Game;
using Store;
using Model;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View;
using Category = Model.Category;
using Stage = Model.Stage;

public class CategoryController : BaseController
{
  [SerializeField] CategoryView view;
  /// <summary>
  /// Delay handed to Schedule before either first-time tip appears; both tips share it.
  /// </summary>
  [SerializeField] float delayBeforeShowingFTUEModal;
  [SerializeField] CategoryShufflerFTUEModal categoryShufflerFTUEModal;

  IMode mode;
  Logic model;
  ILogger logger;
  /// <summary>
  /// Holds the shuffle cost and free-next state; a fresh instance is made in Initialize and on each
  /// new round, so rising costs start over every round.
  /// </summary>
  CategoryShuffleLogic shuffleLogic;
  UnityAction forfeitAction;
  UnityAction<ImpulsePurchaseModalData> showImpulsePurchaseModalAction;
  Func<int, int, Logic.QuestionSelectionState> selectCategoryAndQuestionAction;
  /// <summary>
  /// The model's selectable categories as of the last load; RefreshCategories reloads it, and its
  /// count sets how many view slots are replaced.
  /// </summary>
  List<Category> currentRoundCategories;
  /// <summary>
  /// Rolled only when Enable gets a new round and kept for later Enable calls in that round, so
  /// returning to the board does not re-roll the ad chance.
  /// </summary>
  bool shouldConsiderShowingRewardedAdButton;

  public RectTransform SelectedQuestionTransform { get { return view.SelectedQuestionTransform; } }
  public RectTransform SelectedQuestionSubjectTransform { get { return view.SelectedQuestionSubjectTransform; } }
  public Players Players { get { return view.Players; } }
  public QuestionCounterAnimator QuestionCounterAnimator { get { return view.QuestionCounterAnimator; } }

  public void Initialize(
    Logic model,
    IMode mode,
    ILogger logger,
    Func<int, int, Logic.QuestionSelectionState> selectAction,
    UnityAction forfeitAction,
    UnityAction quitAction,
    bool inTutorial,
    UnityAction<ImpulsePurchaseModalData> showImpulsePurchaseModal,
    TopBar topBar,
    IGameTheme theme
  ) {
    this.model = model;
    this.mode = mode;
    this.logger = logger;
    shuffleLogic =  new CategoryShuffleLogic(this.model.User, this.model, new NormalRoundShuffleParameters());
    currentRoundCategories = this.model.CurrentlySelectableCategories;
    selectCategoryAndQuestionAction = selectAction;
    this.forfeitAction = forfeitAction;
    showImpulsePurchaseModalAction =  showImpulsePurchaseModal;

    view.SetUpTopBar(topBar);
    view.InitializeQuestionCount(model.TotalQuestionsInRound);
    view.InitializeTheme(theme);
    view.InitializePlayers(this.model.Players, theme);
    view.InitializeQuitButton(inTutorial, quitAction);
    // Must come after shuffleLogic is created, because it reads its Cost.
    UpdateShuffleInfo(false);
    view.SetCategoryShuffleAction(ShuffleCategories);
    view.InitializeAdButton(WatchRewardedAd);
  }

  public void Enable(Stage stage, bool newRound)
  {
    // The view builds its category grid only once; later rounds swap categories into the existing
    // slots through RefreshCategories.
    if (!view.Initialized) {
      view.InitializeCategories(
          this.model.QuestionValues,
          currentRoundCategories,
          this.model.GetRevealedSubjects(),
          this.selectCategoryAndQuestionAction
        );
    }
    if (newRound) {
      RefreshCategories();
      shuffleLogic = new CategoryShuffleLogic(model.User, model, new NormalRoundShuffleParameters());
      // True only when the feature flag and the mode's ad and shuffle switches all pass and a
      // NextDouble draw falls below the chance setting for this round type; the key uses the round
      // type in underscore form, and a missing setting gives 1.
      shouldConsiderShowingRewardedAdButton = Feature.Enabled("incentivized_respin") &&
        mode.IncentivizedAds && mode.ShuffleActive &&
        Gilbert.Rand.NextDouble() <
          SettingsStore.GetFloat("incentivized_ad." + model.CurrentRoundType.ToString().Underscore() + "_chance", defaultValue: 1);
    }
    // Even after a successful roll, the button shows only if the next shuffle can still be made
    // free and an ad is ready; otherwise it is hidden.
    if (shouldConsiderShowingRewardedAdButton && shuffleLogic.CanMakeNextFree && AdManager.RewardedAdReady) {
      view.UpdateRewardedAdButton();
    } else {
      view.HideRewardedAdButton();
    }
    if (view.AdIsVisible()) {
      logger.ShuffleCategoriesAdVisible(model.CurrentRoundType);
    }

    // Refreshes the shown cost, which a new shuffleLogic may have reset.
    UpdateShuffleInfo(false);
    // Achievement tips are checked only after the view has finished showing.
    view.Show(model, newRound, () => { TriggerApplicableAchievements(stage); });
  }

  public CategoryQuestion GetCategoryQuestion(int categoryIndex, int questionIndex)
  {
    return view.GetCategoryQuestion(categoryIndex, questionIndex);
  }

  public void MakeInteractable()
  {
    view.MakeInteractable();
  }

  public void SetSelectedQuestionsAsInactive()
  {
    view.SetSelectedQuestionsAsInactive();
  }

  public void Disable(float delay = 0f)
  {
    // Unity's object test skips a destroyed view; the disable itself is deferred by delay through
    // Schedule.
    if (view) { this.Schedule(delay, () => view.Disable()); }
  }

  public void RefreshCategories(bool reactivate = true)
  {
    currentRoundCategories = model.CurrentlySelectableCategories;

    // Slot i gets the ith category; slots past the list's count are not touched.
    for (int i = 0; i < this.currentRoundCategories.Count; i++) {
      Category category = currentRoundCategories[i];
      // The shuffle path passes reactivate as false and marks the selected questions inactive
      // itself afterwards.
      view.ReplaceCategory(i, category, model.QuestionValues, model.GetRevealedSubjects(), reactivate);
    }
  }

  public void Forfeit()
  {
    forfeitAction();
  }

  private void TriggerApplicableAchievements(Stage stage) {
    TriggerGameFirstClueChosenAchievement();
    TriggerCategoryShufflerSeenAchievement(stage);
  }

  private void TriggerGameFirstClueChosenAchievement() {
    if (!AchievementHelper.EligibleForFirstClueChosen()) { return; }
    // Board input stays blocked until the scheduled tip opens and MakeInteractable runs.
    view.DisableInteractivity();
    // The achievement is added incomplete now and marked complete only when the tip's close action
    // runs.
    PlayerAchievementStore.Add("game_first_clue_chosen", false);
    ValrovanModalData modalData = new ValrovanModalDataBuilder()
      .Message(new Translateable("ftue.choose_clues"))
      .Dimensions(ValrovanModalDimension.FTUEFirstClueChosen)
      .TapMessage(new ValrovanModalData.TapMessageData(new Translateable("ftue.tap_clue_to_continue")))
      .ObjectsToShow(view.QuestionGameObjects)
      .CloseButtons(view.QuestionButtons)
      .Build();
    var closeAction = new UnityAction(() => {
      PlayerAchievementStore.Get("game_first_clue_chosen").MarkComplete();
    });
    this.Schedule(delayBeforeShowingFTUEModal, () => {
      JeopardyLogger.FirstClueChooseTipShown();
      ShowValrovanModal(modalData, closeAction);
      MakeInteractable();
    });
  }

  private void TriggerCategoryShufflerSeenAchievement(Stage stage) {
    if (!AchievementHelper.EligibleForCategoryShufflerSeen(stage)) { return; }
    // Same pattern as the first-clue tip: input is blocked, the achievement is stored incomplete,
    // and it is completed on close.
    view.DisableInteractivity();
    PlayerAchievementStore.Add("category_shuffler_seen", false);
    UnityAction closeAction = new UnityAction(() => {
      PlayerAchievementStore.Get("category_shuffler_seen").MarkComplete();
      HideModal();
      JeopardyLogger.ShufflerTipDismissed();
    });
    this.Schedule(delayBeforeShowingFTUEModal, () => {
      MakeInteractable();
      ShowCategoryShufflerFTUEModal(closeAction);
      JeopardyLogger.ShufflerTipShown();
    });
  }

  void ShowCategoryShufflerFTUEModal(UnityAction closeAction) {
    ShowModal<object>(
      categoryShufflerFTUEModal,
      null,
      new Dictionary<ModalAction, UnityAction> {
        { ModalAction.Close, closeAction }
      }
    );
  }

  private void UpdateShuffleInfo(bool tween)
  {
    // tween animates the cost change; Initialize and Enable pass false, while the shuffle and ad
    // paths pass true.
    view.SetShuffleInfo(shuffleLogic.Cost, mode.ShuffleActive, tween);
  }

  private void WatchRewardedAd()
  {
    logger.ShuffleCategoriesAdButtonClick(model.CurrentRoundType);
    // Both callbacks capture success: the first reloads an ad and sets it, and the second reads
    // it, so the free shuffle happens only if the first ran before the second.
    bool success = false;
    AdManager.ShowRewardedAd(() => {
      AdManager.LoadRewardedAd();
      success = true;
    }, () => {
      if (success) {
        // Must come before ShuffleCategories, so that call reads Cost after the next shuffle has
        // been made free.
        shuffleLogic.MakeNextFree();
        UpdateShuffleInfo(true);
        ShuffleCategories();
        view.HideRewardedAdButton();
        logger.ShuffleCategoriesAdComplete(model.CurrentRoundType);
      } else {
        // Runs only when the ad was closed before the end, so the button state follows the ad
        // readiness afterwards.
        view.UpdateRewardedAdButton();
      }
    });
  }

  public void ShowImpulsePurchaseModal()
  {
    showImpulsePurchaseModalAction(new ImpulsePurchaseModalDataBuilder()
          .Type(ImpulsePurchaseModal.PurchaseType.HardCurrency)
          .Context(ImpulsePurchaseModal.PurchaseContext.CategoryShuffler)
          .Build());
  }

  public void ShuffleCategories()
  {
    // Cost is read before ShuffleAndIncreaseCost, so the logged and refunded amount is what this
    // shuffle charged and not the raised next price.
    int cost = shuffleLogic.Cost;
    bool purchaseSuccessful = shuffleLogic.ShuffleAndIncreaseCost();
    logger.ShuffleCategories(model, cost, purchaseSuccessful);
    // On failure nothing animates and the player is offered hard currency instead.
    if(!purchaseSuccessful) {
        ShowImpulsePurchaseModal();
        return;
    }

    RefundManager.RecordHardCurrencySpent(cost);
    view.HideRewardedAdButton();
    // The first callback swaps categories without reactivating them and greys out already-selected
    // questions; the second updates the cost display and starts the reveals. The view's animation
    // decides when each one runs.
    view.ShuffleCategories(
        cost,
        () => {
          RefreshCategories(false);
          SetSelectedQuestionsAsInactive();
        },
        () => {
          UpdateShuffleInfo(true);
          view.StartRevealAnimations();
        }
    );
  }

  public void DestroyView()
  {
    if(view) { Destroy(view.gameObject); }
  }
}
