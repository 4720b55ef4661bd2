/*
 * Runs one match scene from start to finish. It builds the game mode and theme, gathers opponents
 * either through the matchmaking screen or from a known challenge opponent, charges the user,
 * builds the Logic model and gives each view controller delegates that call back into that model.
 * Play then cycles through board selection, an optional daily double wager, the question and the
 * answer, until a round ends and interim or final results appear, sometimes after an interstitial
 * ad. Most shared state (model, logger, powerUpRespinLogic, controller wiring) is set only by
 * Initialize, so view callbacks assume it has run. Leaving the scene goes through BackToLobby,
 * which is guarded so its work happens once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Game;
using Model;
using Opencoding.CommandHandlerSystem;
using Opencoding.Console;
using Utilities;
using View;
using Random = UnityEngine.Random;
using Answer = Model.Answer;
using EventData = Game.EventData;
using Stage = Model.Stage;
using PowerUp = Model.PowerUp;

public class GameController : MasterController {
  #region Editor properties

  /// <summary>
  /// Shows the matchmaking screen when opponents are chosen at random; it is disabled on challenge
  /// and tournament starts, and it receives the players list only once every opponent has been
  /// added.
  /// </summary>
  [SerializeField]
  private MatchmakingController matchmakingController;

  /// <summary>
  /// The three pregame power-up controllers are alternatives: InitializePowerUpController keeps one
  /// and destroys the views of the others, and ShowPregamePowerUps must pick the same one by the
  /// same tests.
  /// </summary>
  [SerializeField]
  private PregamePowerUpController pregamePowerUpController;

  [SerializeField]
  private PregamePowerUpSlotsController pregamePowerUpSlotsController;

  [SerializeField]
  private RespinPregamePowerUpController respinPregamePowerUpController;

  [SerializeField]
  private CategoryController categoryController;

  [SerializeField]
  private QuestionController questionController;

  [SerializeField]
  private WageringController wageringController;

  /// <summary>
  /// Initialized in InitializeWageringController and stored as activeWageringController, which the
  /// daily double and Final Jeopardy views enable and the question transitions disable.
  /// </summary>
  [SerializeField]
  private RespinWageringController respinWageringController;

  [SerializeField]
  private FinalResultsController finalResultsController;

  [SerializeField]
  private InterimResultsController interimResultsController;

  /// <summary>
  /// Enabled before final results, between rounds or on replay; its completion callback continues
  /// the flow at the end of a frame.
  /// </summary>
  [SerializeField]
  private InterstitialAdController interstitialAdController;

  [SerializeField]
  private SocialChallengeResultController challengeResultController;

  /// <summary>
  /// Animates between the board and the question; it is reinitialized with the selected cell's data
  /// for every question chosen.
  /// </summary>
  [SerializeField]
  private CategoryQuestionTransitioner categoryQuestionTransitioner;

  /// <summary>
  /// Reinitialized with each wager amount before it plays the wager-to-question animation.
  /// </summary>
  [SerializeField]
  private WageringQuestionTransitioner wageringQuestionTransitioner;

  [SerializeField]
  private PowerUpInfoModalCarousel powerUpInfoModalCarousel;

  [SerializeField]
  private PowerUpInfoModal powerUpInfoModal;

  /// <summary>
  /// Opened by the delegate from Replay; its Submit action checks that the user can still afford
  /// the stage before replaying.
  /// </summary>
  [SerializeField]
  private PlayAgainModal playAgainModal;

  /// <summary>
  /// Initialized with a purchase callback that records the purchase context, which
  /// ShowItemClaimModalGame later uses for logging.
  /// </summary>
  [SerializeField]
  private ImpulsePurchaseModal impulsePurchaseModal;

  [SerializeField]
  private SaveWinStreakModal saveWinStreakModal;

  #endregion

  #region Game logic

  // Things we need to hold onto no matter what
  private ILogger logger;
  /// <summary>
  /// Null until Initialize builds it, which is why HandleBackButtonPressed checks for null before
  /// reading GameOver.
  /// </summary>
  private Logic model;
  /// <summary>
  /// Set in Start before any opponent loading; it supplies the charger, logger, ad level threshold,
  /// win streak rules, results data and themes used throughout.
  /// </summary>
  private IMode mode;
  /// <summary>
  /// Built after the model; its PowerUps and chosen bonus are copied into the model only when
  /// ShowGame runs.
  /// </summary>
  private PowerUpRespinLogic powerUpRespinLogic;
  /// <summary>
  /// The local player is always added first at index 0, and opponents are appended as their
  /// profiles arrive, matching their starting ranks.
  /// </summary>
  private List<GamePlayer> players = new List<GamePlayer>();

  // State variables
  private ImpulsePurchaseModal.PurchaseContext impulsePurchaseContext;
  private Stage stage;
  private Stage lastUnlockedStage;
  private FinalResultsData finalResultsData;
  /// <summary>
  /// Static backing fields for the two public timing properties, so a changed value persists for
  /// later instances of this controller.
  /// </summary>
  private static float defaultViewTransitionTime = 1.0f;
  private static float defaultDailyDoubleTime = 2.0f;
  private IGameTheme theme;
  private WageringController activeWageringController;
  /// <summary>
  /// True while the first-show-finished achievement is still eligible; it makes matchmaking
  /// uncancellable and turns a confirmed quit into an application quit.
  /// </summary>
  private bool inTutorial;
  private bool initialized;
  private bool stageHasRespinnablePowerUps;
  /// <summary>
  /// Once set, BackToLobby, PopulateOpponentCallback and ChargeForGame return early, so profile
  /// callbacks that arrive late cannot add players, start the game or charge after leaving.
  /// </summary>
  private bool transitioningToLobby;
  /// <summary>
  /// Level captured in Initialize; CheckLevelUp compares the current level against it at the end of
  /// the game.
  /// </summary>
  private int oldUserLevel;
  /// <summary>
  /// Zero when the first-complete-set achievement is still eligible, otherwise the highest complete
  /// collectible tier at game start; passed into the final results.
  /// </summary>
  private int initialCollectibleTier;
  /// <summary>
  /// Count of opponents added so far; each new opponent gets starting rank count + 1, so the first
  /// opponent is rank 2 after the local player's rank 1.
  /// </summary>
  private int opponentsPopulated;
  /// <summary>
  /// Set only when a between-rounds interstitial is shown, and it blocks every later interstitial
  /// in TransitionToResultsView for the rest of the game.
  /// </summary>
  private bool adShown;
  /// <summary>
  /// When true, SetPowerUpBonus leaves model.PowerUpBonus unchanged.
  /// </summary>
  private bool usingPowerUpBonusCheat;

  #endregion

  #region Global static properties

  public static bool CheatEnabled3OfAKind { get; set; }

  /// <summary>
  /// Seconds WaitAndTransitionToNextView waits after an answer before leaving the question view.
  /// </summary>
  public static float ViewTransitionTime {
    get { return defaultViewTransitionTime; }
    set { defaultViewTransitionTime = value; }
  }

  public static float DailyDoubleAnimationTime {
    get { return defaultDailyDoubleTime; }
    set { defaultDailyDoubleTime = value; }
  }

  #endregion

  /// <summary>
  /// Only the first call acts. Refund records are reset because the player is leaving on purpose.
  /// DestroyOpponentTextures waits FadeScreen.FadeTime before destroying avatars, so the opponent
  /// textures remain while the screen fades.
  /// </summary>
  public void BackToLobby() {
    if (transitioningToLobby) return;

    transitioningToLobby = true;
    RefundManager.Reset();
    StartCoroutine(DestroyOpponentTextures());

    TransitionToScene("Lobby");
  }

  /// <summary>
  /// Closes an open modal first and stops unless no modal was showing or it was hidden
  /// successfully. After game over (outside the tutorial) it leaves without asking; otherwise it
  /// asks for confirmation using the mode's forfeit consequences.
  /// </summary>
  protected override void HandleBackButtonPressed() {
    JeopardyLogger.QuitButtonClickedFromGame();

    ModalState modalState = CloseModalViaBackButton();

    if (modalState != ModalState.NotShowing && modalState != ModalState.SuccessfullyHidden) {
      return;
    }

    if (model != null && model.GameOver && !inTutorial) {
      BackToLobby();
      return;
    }

    // mode is null until Start has built it, so default consequences are used in that window.
    IForfeitConsequences consequences =
      mode == null ?
      new DefaultForfeitConsequences() :
      mode.ForfeitConsequences;

    // Consequences are applied before the modal hides and the scene changes, so any penalty is
    // recorded while this controller still exists.
    UnityAction actionToPerform = delegate {
      consequences.Apply();
      HideModal(false);
      BackToLobby();
    };

    ModalData data = new ModalDataBuilder().
      Title("confirmation_modal.are_you_sure").
      Description(consequences.MessageKey).
      ActionButtonText("confirmation_modal.quit").
      ValrovanEmotion(ValrovanEmotion.PointingRedTie).
      Build();

    ShowConfirmationModal(data, delegate (bool confirmed) {
      if (!confirmed) {
        return;
      }

      // If the player quits a tutorial we do not want to back them to the lobby
      // Instead, we just quit the entire app. This will avoid the case where
      // a resume from suspend launches the game into the lobby during the tutorial
      if (inTutorial) {
        Application.Quit();
      } else {
        actionToPerform();
      }
    });
  }

  #region Initialization

  /// <summary>
  /// Sets up the local player, stage and tutorial state, then picks the matchmaking or direct start
  /// path and registers purchase and mailbox callbacks under the "game" key.
  /// </summary>
  void Start() {
    Model.GamePlayer localPlayer = new GamePlayer(Valrovan.Instance.User.Name, Valrovan.Instance.User.Avatar, false);
    localPlayer.SetStartingRank(1);
    // Adding the local player first keeps it at index 0 and rank 1, so opponent ranks begin at 2.
    players.Add(localPlayer);

    stage = Valrovan.Instance.CurrentStage;
    lastUnlockedStage = StageStore.LastUnlockedStage(Valrovan.Instance.User.Level);
    stageHasRespinnablePowerUps = StageStore.EligibleForPowerupRespin(stage);
    inTutorial = AchievementHelper.EligibleForGameFirstShowFinished();

    TopBar.InitializeAnimatorQueue();

    // A default parameter set with an Unspecified launch location lets the rest of the controller
    // read CurrentGameParameters without null checks.
    if (Valrovan.Instance.CurrentGameParameters == null) {
      Valrovan.Instance.CurrentGameParameters = new Game.Parameters(Valrovan.Instance.CurrentStage,
        Game.Parameters.LaunchLocations.Unspecified);
    }

    // Must do this before matchmaking so we can send challenge result email for non-matchmaking games
    InitializeGameModeAndTheme();

    Game.Parameters parameters = Valrovan.Instance.CurrentGameParameters;
    // Random matchmaking is used only when there is no social challenge, no tournament and no
    // challenge recipients; any one of them selects the direct path.
    if (parameters.SocialChallengeData == null && (parameters.Tournament == null) && parameters.ChallengeRecipients == null) {
      StartCoroutine(InitializeWithMatchmaking());
    }
    else {
      InitializeWithoutMatchmaking();
    }

    // Each of these six registrations uses the "game" key, and OnDestroy removes the same six.
    MailboxMessageStore.RegisterCallback(Model.MailboxMessage.MessageTypes.Iap, "game", ShowItemClaimModalGame);
    MailboxMessageStore.RegisterCallback(Model.MailboxMessage.MessageTypes.SoftCurrencyPurchase, "game", ShowItemClaimModalGame);
    IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchasesDisabled, "game", ShowPurchasesDisabledModal);
    IAPManager.Instance.RegisterCallback(IAPCallbackType.OnStartValidate, "game", ShowPurchaseProcessingModal);
    IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchaseFailure, "game", ShowPurchaseFailureModal);
    IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchaseValidationFailure, "game", ShowPurchaseFailureModal);

    CommandHandlers.RegisterCommandHandlers(this);
    LeaderboardStore.ResetRankChanges();

    if (Feature.Enabled("incentivized_respin")) {
      AdManager.LoadRewardedAd(null);
    }
  }

  /// <summary>
  /// Coroutine that waits for the fade-in, gives the matchmaking screen its actions, then requests
  /// number_of_players − 1 random profiles. For example, with 3 players, 2 profiles are requested
  /// and Initialize runs on the second callback, when players.Count reaches 3.
  /// </summary>
  IEnumerator InitializeWithMatchmaking() {
    matchmakingController.InitializeTheme(theme);

    Model.User user = Valrovan.Instance.User;
    if (EligibleForWinStreaks() && user.WinStreak > 0) {
      matchmakingController.InitializeWinStreakHeader(user.WinStreak);
    }

    yield return new WaitForSeconds(FadeScreen.FadeTime); // Wait for screen to fade in before continuing

    bool cancellable = !inTutorial;
    UnityAction continueAction = ShowPregamePowerUps;
    // Stages without power-ups skip the pregame power-up screen and go straight to the game.
    if (!stage.EnablePowerUps) continueAction = ShowGame;

    // ChargeForGame is passed in rather than called here, so the charge happens only when the
    // matchmaking controller invokes it.
    matchmakingController.SetActionsAndTransitioner(BackToLobbyFromMatchmaking, continueAction, ChargeForGame, cancellable);
    JeopardyLogger.MatchmakingScreenShown();

    OpponentProfilesManager.GetRandomProfileData(
      SettingsStore.GetInt("number_of_players") - 1,
      delegate (string name, Texture2D avatar) {
        PopulateOpponentCallback(name, avatar);

        if (players.Count == SettingsStore.GetInt("number_of_players")) {
          Initialize();
        }
      });
  }

  /// <summary>
  /// A social challenge loads that specific opponent before starting; tournaments and challenge
  /// recipient games start at once with only the players already listed.
  /// </summary>
  void InitializeWithoutMatchmaking() {
    matchmakingController.Disable();

    if (Valrovan.Instance.CurrentGameParameters.SocialChallengeData != null) {
      OpponentProfilesManager.GetSpecificProfileData(
        Valrovan.Instance.CurrentGameParameters.SocialChallengeData.OpponentId,
        delegate (string name, Texture2D avatar) {
          PopulateOpponentCallback(name, avatar, Valrovan.Instance.CurrentGameParameters.SocialChallengeData);
          // Starting here rather than after the if ensures the opponent is in players before
          // Initialize builds the model.
          StartGameWithoutMatchmaking(); // Must be called after we load the opponent
      });
    }
    else {
      StartGameWithoutMatchmaking();
    }
  }

  /// <summary>
  /// Initialize must come before ChargeForGame, because the charge logs through logger, which
  /// Initialize assigns.
  /// </summary>
  void StartGameWithoutMatchmaking() {
    Initialize();
    ChargeForGame();
    if (stage.EnablePowerUps) {
      ShowPregamePowerUps();
    }
    else {
      ShowGame();
    }
  }

  /// <summary>
  /// Ignored once leaving the scene. Random opponents get a level and title generated from the
  /// stage's level requirement and the user's level; challenge opponents use the sender's equipped
  /// title.
  /// </summary>
  void PopulateOpponentCallback(string playerName, Texture2D avatar, SocialChallengeData data = null) {
    if (transitioningToLobby) return;
    opponentsPopulated++;
    Model.GamePlayer opponent = new GamePlayer(playerName, avatar, true);
    opponent.SetStartingRank(opponentsPopulated + 1); // Add one because index of local player is 0

    if (data == null) {
      opponent.GenerateLevelAndTitle(stage.LevelRequirement, Valrovan.Instance.User.Level);
    }
    else {
      opponent.SetTitle(data.Challenge.SenderEquippedTitle);
    }

    players.Add(opponent);
  }

  /// <summary>
  /// AI players' queued winnings are applied before ranks are recomputed, so the new ranks reflect
  /// them.
  /// </summary>
  void UpdatePlayerRanksAndApplyWinnings() {
    foreach(GamePlayer player in players) {
      if (player.AI) {
        player.ApplyQueuedWinnings();
      }
    }

    foreach(GamePlayer player in players) {
      player.SetRank(model.GetRankOfPlayer(player));
    }
  }

  bool EligibleForWinStreaks() {
    return mode.WinStreaks.Enabled;
  }

  /// <summary>
  /// Submit charges the saver cost for the previous streak's tier if the user can afford it, and
  /// otherwise opens a hard currency impulse purchase while this modal stays open. Close logs the
  /// decline and hides it. onClose runs after either path hides the modal.
  /// </summary>
  void ShowSaveWinStreakModal(UnityAction onClose) {
    saveWinStreakModal.SetTopBar(TopBar);
    ShowModal<int>(saveWinStreakModal, finalResultsData.PreviousWinStreak, new Dictionary<ModalAction, UnityAction> {
      {ModalAction.Submit, delegate {
        int saverCost = WinStreakStore.SaverCostForTier(finalResultsData.PreviousWinStreak);
        if (!Valrovan.Instance.User.CanAffordHardCurrency(saverCost)) {
          JeopardyLogger.WinStreakSaverCantAfford(stage, saverCost);
          ShowImpulsePurchaseModal(new ImpulsePurchaseModalDataBuilder()
            .Type(ImpulsePurchaseModal.PurchaseType.HardCurrency)
            .Context(ImpulsePurchaseModal.PurchaseContext.WinStreakSaver)
            .Build());
        }
        else {
          // Both buttons are disabled before charging so no further taps act on the modal while
          // the charge animation plays.
          saveWinStreakModal.CloseButton.Interactable = false;
          saveWinStreakModal.ActionButton.Interactable = false;
          JeopardyLogger.WinStreakSaverConfirm();
          Valrovan.Instance.User.UseHardCurrency(saverCost);
          JeopardyLogger.WinStreakSaverPurchase(stage, saverCost);
          Valrovan.Instance.User.SaveWinStreak(finalResultsData.PreviousWinStreak);
          saveWinStreakModal.AnimateCharge(saverCost, delegate {
            HideSpecificModal(saveWinStreakModal, true, onClose);
          });
        }
      }},
      {ModalAction.Close, delegate {
        JeopardyLogger.WinStreakSaverDecline();
        JeopardyLogger.ResetContextDataOverrides();
        HideModal(false, onClose);
      }}
    });

    JeopardyLogger.WinStreakSaverAppear();
  }

  void ShowPowerUpInfoModalCarousel(List<PowerUpType> powerUpTypes) {
    JeopardyLogger.PowerUpInfoModalCarouselShown();
    ShowModal<List<PowerUpType>>(powerUpInfoModalCarousel, powerUpTypes, new Dictionary<ModalAction, UnityAction> {
      {ModalAction.Close, delegate {
        HideModal(false);
      }}
    });
  }

  /// <summary>
  /// onDismiss runs only after this specific modal has been hidden.
  /// </summary>
  void ShowPowerUpInfoModal(PowerUpType pupType, UnityAction onDismiss) {
    ShowModal<PowerUpType>(powerUpInfoModal, pupType, new Dictionary<ModalAction, UnityAction> {
      {ModalAction.Close, delegate {
        HideSpecificModal(powerUpInfoModal, false);
        onDismiss();
      }}
    });
  }

  void ShowImpulsePurchaseModal(ImpulsePurchaseModalData data) {
    JeopardyLogger.ImpulsePurchaseModalShown(model, stage, data.Context);
    ShowModal<ImpulsePurchaseModalData>(impulsePurchaseModal, data, new Dictionary<ModalAction, UnityAction> {
      {ModalAction.Close, delegate { HideModal(false); }}
    });
  }

  /// <summary>
  /// Skipped once leaving the scene. The cost is recorded with RefundManager, which BackToLobby and
  /// OnGameOver reset.
  /// </summary>
  void ChargeForGame() {
    if (transitioningToLobby) return;
    IGameCharger charger = mode.Charger;
    charger.Charge(Valrovan.Instance.User);
    RefundManager.RecordCharge(charger.Cost);
    logger.ChargeForGame(charger.Cost);
    TopBar.UpdateContents();
  }

  void ShowGameAfterPowerUps() {
    JeopardyLogger.PowerUpScreenPlayButtonPress();
    ShowGame();
  }

  /// <summary>
  /// Copies the respin logic's chosen bonus and final power-up set into the model before the first
  /// board appears; powerUpRespinLogic exists only after Initialize.
  /// </summary>
  void ShowGame() {
    SetPowerUpBonus(powerUpRespinLogic.ChosenBonusPowerUp);
    model.PowerUps = powerUpRespinLogic.PowerUps;
    logger.StartRound(model);
    TransitionToCategoryView(true);
  }

  /// <summary>
  /// Called through the round-complete callbacks set in SetRoundCompleteCallbacks; it counts the
  /// completed game and clears refund records, and awards the first-win achievement only on a win.
  /// </summary>
  void OnGameOver() {
    BackgroundContentFetcher.Fetch();
    Valrovan.Instance.User.NumberOfGamesCompleted++;
    RefundManager.Reset();

    if (model.PlayerWon()) {
      TriggerGameFirstWinAchievement();
    }
  }

  /// <summary>
  /// Order matters: the model must exist before the theme reads it, oldUserLevel is captured before
  /// any rewards change the level, and logger is assigned before the controllers that take it are
  /// initialized.
  /// </summary>
  void Initialize() {
    User user = Valrovan.Instance.User;
    EventData currentEvent = Valrovan.Instance.CurrentGameParameters.EventData;
    user.SetLastPlayedStage(stage.Reference);

    InitializeGameModel(user, Valrovan.Instance.CurrentGameParameters.EventData);

    theme.InitializeWithGameLogic(model);
    oldUserLevel = user.Level;
    initialCollectibleTier = AchievementHelper.EligibleForCollectibleFirstCompleteSet() ? 0 : PlayerCollectibleStore.HighestCompleteTier;

    InitializeSubscribersAndLogGameStart(user, currentEvent);

    SetRoundCompleteCallbacks();
    InitializeImpulsePurchaseModal();
    InitializePowerUpController();
    InitializeCategoryController();
    InitializeQuestionController();
    InitializeWageringController();
    InitializeResultsControllers();
    PreloadInterstitialAd(user);

    // Setting up the social challenge result controlelr is a no op if that is not the game type
    challengeResultController.Initialize(finalResultsController.OnSendChallengeResult, mode.SendChallengeOnGameEnd);

    TopBar.UpdateContents();
    TopBar.PutOnModalsLayer();
    // The matchmaking screen gets the player list only when every player is present.
    if (players.Count == SettingsStore.GetInt("number_of_players")) {
      matchmakingController.PopulatePlayersAndStartLoading(players);
    }

    initialized = true;
  }

  /// <summary>
  /// Returns null unless the level rose during the game; for example, going from 5 to 6 logs the
  /// change and returns data for level 6.
  /// </summary>
  LevelUpData? CheckLevelUp() {
    if (Valrovan.Instance.User.Level <= oldUserLevel) return null;

    logger.LevelUp(model, oldUserLevel, Valrovan.Instance.User.Level);
    return new LevelUpData(LevelDataStore.Get(Valrovan.Instance.User.Level));
  }

  /// <summary>
  /// The returned delegate asks the model to use the power-up and updates the question view only on
  /// success, returning the model's result to the caller.
  /// </summary>
  Func<PowerUpType, int, bool> UsePowerUp() {
    return delegate(PowerUpType type, int index) {
      bool success = model.UsePowerUp(type, index);
      if (success) {
        TriggerPowerupsFirstUseAchievement();
        switch (type) {
          case PowerUpType.ExtraTime:
            questionController.OnExtraTime();
            break;

          case PowerUpType.CollectibleDoubler:
            questionController.OnCollectibleMultiply(2);
            break;

          case PowerUpType.CollectibleTripler:
            questionController.OnCollectibleMultiply(3);
            break;

          case PowerUpType.CollectibleQuadrupler:
            questionController.OnCollectibleMultiply(4);
            break;

          case PowerUpType.QuestionPriceDoubler:
            // Passes the current wager and twice it, e.g. 400 and 800, and shows the doubled
            // amount on the board cell too.
            questionController.OnQuestionPriceDoubler(model.CurrentWager, model.CurrentWager * 2);
            categoryQuestionTransitioner.UpdateQuestionCellAmount(model.CurrentWager * 2);
            break;

          case PowerUpType.NoPenalty:
            questionController.OnNoPenalty();
            break;

          case PowerUpType.DoubleChance:
            questionController.OnDoubleChance();
            break;

          case PowerUpType.Bomb:
            // Find the first appropriate index from the top
            int answerIndex = 0;
            for (int i = 0; i < model.SelectedQuestion.Answers.Count; i++) {
              if (model.SelectedQuestion.Answers[i].Hidden) {
                answerIndex = i;
                break;
              }
            }

            questionController.OnBomb(answerIndex);
            break;
        }
      }

      return success;
    };
  }

  /// <summary>
  /// Copies each AI move's score change, daily double, point doubler and pass flags into that
  /// player's LastTurnInfo for the views to show.
  /// </summary>
  void TakeAIPlayerTurns() {
    List<AIPlayerMoveResult> moveResults = model.TakeAIPlayerTurns();
    foreach(AIPlayerMoveResult moveResult in moveResults) {
      RoundAIMove roundAIMoveResult = moveResult.RoundAIMoveResult;
      moveResult.Player.LastTurnInfo = new GamePlayer.TurnInfo(
        roundAIMoveResult.ScoreChangeBeforeMultipliers,
        roundAIMoveResult.UsedDailyDouble,
        roundAIMoveResult.UsedPointDoubler,
        roundAIMoveResult.Passed
      );
    }
  }
  #endregion

  #region Actions

  void BackToLobbyFromMatchmaking() {
    JeopardyLogger.MatchmakingCanceled();
    BackToLobby();
  }

  void BackToLobbyFromFinalResults() {
    JeopardyLogger.HomeButtonClickedFromFinalResultsScreen();

    // mode is consulted only when a stage is set.
    if (stage != null) {
      mode.BackToLobbyFromFinalResults();
    }

    BackToLobby();
  }

  #endregion

  void OnDestroy() {
    MailboxMessageStore.UnregisterCallback(Model.MailboxMessage.MessageTypes.Iap, "game");
    MailboxMessageStore.UnregisterCallback(Model.MailboxMessage.MessageTypes.SoftCurrencyPurchase, "game");
    IAPManager.Instance.UnregisterCallback(IAPCallbackType.OnStartValidate, "game");
    IAPManager.Instance.UnregisterCallback(IAPCallbackType.OnPurchaseFailure, "game");
    IAPManager.Instance.UnregisterCallback(IAPCallbackType.OnPurchaseValidationFailure, "game");
    IAPManager.Instance.UnregisterCallback(IAPCallbackType.OnPurchasesDisabled, "game");

    CommandHandlers.UnregisterCommandHandlers(this);
  }

  #region Actions

  /// <summary>
  /// A rejected selection returns with no AI turns and no transition. Otherwise AI players move
  /// immediately, then a daily double plays its sound and opens wagering, and any other question
  /// opens directly.
  /// </summary>
  Func<int, int, Logic.QuestionSelectionState> SelectCategoryAndQuestion() {
    return delegate(int categoryIndex, int questionIndex) {
      Logic.QuestionSelectionState result = model.SelectCategoryAndQuestion(categoryIndex, questionIndex);
      if (result == Logic.QuestionSelectionState.Rejected) {
        return Logic.QuestionSelectionState.Rejected;
      }

      TakeAIPlayerTurns();
      if (result == Logic.QuestionSelectionState.DailyDouble) {
        MasterAudio.FireCustomEvent("dailyDouble", Vector3.zero);
        TransitionToDailyDoubleView();
      }
      else {
        TransitionToQuestionView();
      }

      return result;
    };
  }

  IEnumerator WaitAndTransitionToNextView() {
    yield return new WaitForSeconds(ViewTransitionTime);
    TransitionToNextView();
  }

  /// <summary>
  /// If the model still waits for another answer, the same question is refreshed; otherwise the
  /// selection is cleared and the next view follows after ViewTransitionTime.
  /// </summary>
  void TransitionAfterAnsweringQuestion() {
    if (model.WaitingForNewAnswer) {
      questionController.Refresh();
    }
    else {
      model.ClearSelectedCategoryAndQuestion();
      StartCoroutine(WaitAndTransitionToNextView());
    }
  }

  Func<Answer, AnswerQuestionResult> AnswerQuestion() {
    return delegate(Answer answer) {
      // The top bar refreshes before the model records the answer.
      TopBar.UpdateContents();
      AnswerQuestionResult result = model.AnswerQuestion(answer);
      TransitionAfterAnsweringQuestion();
      return result;
    };
  }

  UnityAction AnswerTimeout() {
    return delegate {
      model.AnswerQuestionTimeout();
      TransitionAfterAnsweringQuestion();
    };
  }

  UnityAction Pass() {
    return delegate {
      model.PassQuestion();
      TransitionAfterAnsweringQuestion();
    };
  }

  /// <summary>
  /// Returns a delegate that opens the play-again modal. Its Submit action prices the stage for the
  /// user's current level and event bet tier; if that is unaffordable it queues the store panel for
  /// the lobby and leaves instead of replaying.
  /// </summary>
  UnityAction Replay() {
    return delegate {
      UnityAction replayAction = delegate {
        EventData currentEvent = Valrovan.Instance.CurrentGameParameters.EventData;
        EventBetTier eventBetTier = currentEvent == null ? null : currentEvent.BetTier;
        GameCost cost = stage.Cost(Valrovan.Instance.User.Level, eventBetTier);

        if (Valrovan.Instance.User.CanAfford(cost.Amount, cost.ItemReference)) {
          ReplayStage();
        }
        else {
          ActionStore.Queue(
            "lobby",
            ActionType.GoToPanel,
            LobbyController.ACTION_PRIORITY_SHOW_STORE_PANEL,
            LobbyPanelName.Store);

          BackToLobby();
          logger.GoToStoreInsteadOfReplayButtonClicked();
        }
      };

      ShowModal(playAgainModal, stage, new Dictionary<ModalAction, UnityAction> {
        { ModalAction.Submit, replayAction }
      });
    };
  }

  /// <summary>
  /// Marks the launch location as Replay before reloading the Game scene. When the replay ad rule
  /// applies and an ad is ready, the ad plays first and the reload waits until the end of a frame
  /// after it; if the ad is not ready, the failure is logged and the reload happens at once.
  /// </summary>
  void ReplayStage() {
    Valrovan.Instance.CurrentGameParameters.LaunchLocation = Game.Parameters.LaunchLocations.Replay;
    JeopardyLogger.ReplayButtonClicked();

    UnityAction startNewGame = delegate {
      StartCoroutine(DestroyOpponentTextures());
      TransitionToScene("Game");
    };

    bool insufficientGames = AdManager.ShouldShowInterstitialOnReplay(Valrovan.Instance.User, mode.MinLevelToShowAds);
    bool interstitialReady = AdManager.InterstitialAdReady;
    string logString = AdLoggingLocation();
    if (insufficientGames && !interstitialReady) {
      JeopardyLogger.EndGameAdLoadFailed(logString);
    }

    if (insufficientGames && interstitialReady) {
      HideModal(playAgainModal);
      interstitialAdController.Enable(
        logString,
        delegate { this.OnFrameEnd(startNewGame); },
        false);
      finalResultsController.Disable();
    }
    else {
      startNewGame();
    }
  }

  /// <summary>
  /// Advances the model to the next round and opens its board as a new round, without the
  /// question-to-board animation.
  /// </summary>
  UnityAction NextRound() {
    return delegate {
      model.TransitionToNextRound();
      TransitionToNextView(true);
    };
  }

  #endregion

  #region Views

  /// <summary>
  /// A finished round goes to results, then Final Jeopardy is checked, and otherwise the board
  /// opens; unused assets are unloaded after each transition.
  /// </summary>
  void TransitionToNextView(bool newRound = false) {
    if (model.CurrentRoundIsOver) {
      TransitionToResultsView();
    }
    else if (model.InFinalJeopardy) {
      TransitionToFinalJeopardy();
    }
    else {
      TransitionToCategoryView(newRound);
    }

    Resources.UnloadUnusedAssets();
  }

  /// <summary>
  /// A new round enables the board directly after hiding interim results. Otherwise the
  /// question-to-board animation's first callback swaps the views and the second marks used cells
  /// inactive and enables input. Ranks are updated before the board appears in both cases.
  /// </summary>
  void TransitionToCategoryView(bool newRound) {
    if (newRound) {
      interimResultsController.Disable();
      UpdatePlayerRanksAndApplyWinnings();
      categoryController.Enable(stage, newRound);
    }
    else {
      categoryQuestionTransitioner.PlayQuestionToCategory(
        delegate {
          questionController.Disable();
          UpdatePlayerRanksAndApplyWinnings();
          categoryController.Enable(stage, newRound);
        },
        () => {
          categoryController.SetSelectedQuestionsAsInactive();
          categoryController.MakeInteractable();
        },
        model.LastAnswerState, model.IndexOfLastAnswerSelected);
    }

    logger.StartClueChoose(model);
  }

  /// <summary>
  /// The transitioner is built from the board's current selection before the board is disabled
  /// inside the callback.
  /// </summary>
  void TransitionToQuestionView() {
    InitializeCategoryQuestionTransitioner(categoryController.Players);
    categoryQuestionTransitioner.PlayCategoryToQuestion(delegate(float delay) {
      categoryController.Disable(0f);
      activeWageringController.Disable();
      questionController.Enable(delay);
    });
  }

  /// <summary>
  /// Records the wager, updates the cell amount and plays the wager-to-question animation with that
  /// amount.
  /// </summary>
  UnityAction<int> PlaceWager() {
    return delegate(int amount) {
      model.SetWagerAmount(amount);
      categoryQuestionTransitioner.UpdateQuestionCellAmount(amount);
      wageringQuestionTransitioner.Initialize(amount, theme);
      wageringQuestionTransitioner.PlayWageringToQuestion(delegate(float delay) {
        categoryController.Disable(0f);
        activeWageringController.Disable();
        questionController.Enable(delay);
      });

      // Make AI players place their Final Jeopardy bets in the background while
      // the wagering modal is animating away
      if (model.CurrentRoundType == Logic.RoundType.FinalJeopardy) {
        model.TakeAIPlayerTurns();
      }
    };
  }

  /// <summary>
  /// The board disables with the animation's delay and wagering opens with the "daily_double" key
  /// after the same delay.
  /// </summary>
  void TransitionToDailyDoubleView() {
    InitializeCategoryQuestionTransitioner(categoryController.Players, true);
    categoryQuestionTransitioner.PlayCategoryToDailyDouble(delegate(float delay) {
      categoryController.Disable(delay);
      activeWageringController.Enable("daily_double", delay);
    });
  }

  /// <summary>
  /// The board view is destroyed because Final Jeopardy does not return to it; the question is
  /// selected before wagering opens so the wager screen reads it.
  /// </summary>
  void TransitionToFinalJeopardy() {
    categoryController.Disable(0f);
    categoryController.DestroyView();

    questionController.Disable();
    interimResultsController.Disable();
    model.SelectFinalJeopardyQuestion();
    activeWageringController.Enable("final_jeopardy", 0f);

    // Final Jeopardy sound plays on intro wagers
    MasterAudio.FireCustomEvent("finalJeopardy", Vector3.zero);
  }

  /// <summary>
  /// The streak is reported as 0 when the mode has win streaks disabled; the mode may add its own
  /// data to the builder before Build.
  /// </summary>
  void PopulateFinalResultsData() {
    bool playerWon = model.PlayerWon();
    int winStreak = EligibleForWinStreaks() ? model.User.WinStreak : 0;
    FinalResultsDataBuilder builder = new FinalResultsDataBuilder()
      .Player(model.CurrentPlayer)
      .RoundTypeEndedAt(model.CurrentRoundType)
      .PlayerWon(playerWon)
      .PlayersSortedByWinnings(model.GetSortedPlayersByWinnings())
      .Stage(stage)
      .PlayerLevelUpData(CheckLevelUp())
      .CurrentWinStreak(winStreak)
      .EligibleForWinstreak(EligibleForWinStreaks())
      .CanSaveWinStreak(mode.WinStreaks.CanBeSaved(playerWon))
      .InitialCollectibleTier(initialCollectibleTier)
      .ResultsMessageMaker(mode.ResultsMessageMaker)
      .ResultSoundEvent(mode.GetResultsSoundEvent(playerWon));

    builder = mode.AugmentFinalResultsData(builder);

    finalResultsData = builder.Build();
  }

  /// <summary>
  /// Reads the selected cell's sprite and transforms from the board, so it must run while the board
  /// still holds the selection.
  /// </summary>
  void InitializeCategoryQuestionTransitioner(Players viewPlayers, bool isDailyDouble = false) {
    Sprite sprite = categoryController.GetCategoryQuestion(
      model.CurrentCategoryIndex, model.CurrentQuestionIndex).BackgroundSprite;

    categoryQuestionTransitioner.gameObject.SetActive(true);

    CategoryQuestionTransitionerDataBuilder builder = new CategoryQuestionTransitionerDataBuilder()
      .Theme(theme)
      .Stage(stage)
      .Players(viewPlayers)
      .QuestionTransform(categoryController.SelectedQuestionTransform)
      .QuestionCellSprite(sprite)
      .Amount(model.CurrentWager)
      .QuestionCounterAnimator(categoryController.QuestionCounterAnimator)
      .DailyDouble(isDailyDouble)
      .SubjectTransform(categoryController.SelectedQuestionSubjectTransform)
      .QuestionNumber(model.CurrentQuestionNumber)
      .Category(model.SelectedCategory)
      .CollectibleSprite(theme.CollectibleForQuestion());

    categoryQuestionTransitioner.Initialize(builder.Build());
  }

  void TransitionToFinalResultsView() {
    TriggerGameFirstShowFinishedAchievement();

    PopulateFinalResultsData();
    finalResultsController.Enable(model, mode, finalResultsData);
  }

  /// <summary>
  /// After game over an interstitial is shown if the before-results or between-rounds rule applies
  /// and none was shown yet. Between rounds one is shown only when that rule applies, no ad was
  /// shown, an ad is ready and the player is currently winning; a losing player goes straight to
  /// interim results.
  /// </summary>
  void TransitionToResultsView() {
    UpdatePlayerRanksAndApplyWinnings();
    questionController.Disable();

    if (model.GameOver) {
      bool interstitialOnResults = AdManager.ShouldShowInterstitialBeforeResults(Valrovan.Instance.User, mode.MinLevelToShowAds);
      interstitialOnResults |= AdManager.ShouldShowInterstitialBetweenRounds(Valrovan.Instance.User, mode.MinLevelToShowAds);
      interstitialOnResults = interstitialOnResults && !adShown;

      bool interstialReady = AdManager.InterstitialAdReady;
      string logString = AdLoggingLocation();
      if (interstitialOnResults && !interstialReady) {
        JeopardyLogger.EndGameAdLoadFailed(logString);
      }

      if (interstitialOnResults && interstialReady) {
        interstitialAdController.Enable(
          logString, () => { this.OnFrameEnd(TransitionToFinalResultsView); }, true);
      }
      else {
        TransitionToFinalResultsView();
      }
    }
    else {
      bool interstitialBetweenRounds =
        AdManager.ShouldShowInterstitialBetweenRounds(Valrovan.Instance.User, mode.MinLevelToShowAds) &&
        !adShown;

      bool interstialReady = AdManager.InterstitialAdReady;
      bool playerWon = model.PlayerWon();
      string logString = AdLoggingLocation();
      if (interstitialBetweenRounds && !interstialReady) {
        JeopardyLogger.EndGameAdLoadFailed(logString);
      }

      // One last check to see if the player won this part so that we do not
      // show a losing ad
      if (interstitialBetweenRounds && interstialReady && playerWon) {
        adShown = true;
        interstitialAdController.Enable(
          logString, () => { this.OnFrameEnd(interimResultsController.Enable); }, true);
      }
      else {
        interimResultsController.Enable();
      }
    }
  }
  #endregion

  /// <summary>
  /// Waits for the fade, then destroys each AI avatar except the texture equal to
  /// DefaultPlayerAvatar, so that asset is kept; the local player's avatar is never touched.
  /// </summary>
  IEnumerator DestroyOpponentTextures() {
    yield return new WaitForSeconds(FadeScreen.FadeTime);
    foreach(GamePlayer player in players) { 
      if (player.AI && player.AvatarTexture != OpponentProfilesManager.DefaultPlayerAvatar) {
        Destroy(player.AvatarTexture);
      }
    }
  }

  /// <summary>
  /// Each of these achievement triggers adds its achievement only while the helper reports it as
  /// still eligible.
  /// </summary>
  void TriggerGameFirstShowFinishedAchievement() {
    if (!AchievementHelper.EligibleForGameFirstShowFinished()) return;
    PlayerAchievementStore.Add("game_first_show_finished", true);
  }

  void TriggerGameFirstWinAchievement() {
    if (!AchievementHelper.EligibleForGameFirstWin()) return;
    PlayerAchievementStore.Add("game_first_win", true);
  }

  void TriggerPowerupsFirstUseAchievement() {
    if (!AchievementHelper.EligibleForPowerupsFirstUse()) return;
    PlayerAchievementStore.Add("powerups_first_use", true);
  }

  /// <summary>
  /// Acts only for purchases started from the impulse modal. The context is copied into a local
  /// before the field is reset, so the logging delegate, which runs later, still sees it.
  /// </summary>
  void ShowItemClaimModalGame(Model.MailboxMessage message) {
    if (impulsePurchaseContext == ImpulsePurchaseModal.PurchaseContext.None) return;
    ImpulsePurchaseModal.PurchaseContext context = impulsePurchaseContext;
    ShowItemClaimModal(message, delegate {
      logger.ImpulsePurchaseIapAmountClaim(model, message, context);
    });
    impulsePurchaseContext = ImpulsePurchaseModal.PurchaseContext.None;
  }

  /// <summary>
  /// The mode is built first because the theme comes from it.
  /// </summary>
  void InitializeGameModeAndTheme() {
    InitializeGameMode(Valrovan.Instance.User, Valrovan.Instance.CurrentGameParameters);
    theme = mode.CreateTheme();
  }

  void InitializeGameMode(User user, Game.Parameters parameters) {
    mode = new ModeFactory(user, lastUnlockedStage, parameters).Get();
  }

  /// <summary>
  /// Builds Logic from the players and the mode's strategies, then calls Initialize on it. In
  /// social challenges, power-up respins are limited to types whose AffectsRewards flag is set.
  /// </summary>
  void InitializeGameModel(User user, EventData currentEvent) {
    List<PowerUp> allPowerUps = mode.PowerUps;

    model = new LogicBuilder()
    .Players(players)
    .User(user)
    .AIStrategy(mode.GetAIStrategy(players))
    .CategoryFetcher(mode.CategoryFetcher)
    .PowerUps(allPowerUps)
    .JeopardyQuestionValues(mode.JeopardyQuestionValues)
    .DoubleJeopardyQuestionValues(mode.DoubleJeopardyQuestionValues)
    .PlayerSorter(mode.PlayerSorter)
    .Build();

    // Must come after we create the logic object
    model.Initialize();

    Func<PowerUpType, bool> powerUpTypeFilter = null;
    if (Valrovan.Instance.CurrentGameParameters.SocialChallengeData != null) {
      // If we are playing a social challenge filter for only AffectsRewards power ups
      powerUpTypeFilter = delegate (PowerUpType type) {
        return PowerUpStore.GetPowerUpByType(type).AffectsRewards;
      };
    }

    powerUpRespinLogic = new PowerUpRespinLogic(user, model.PowerUps, stage, powerUpTypeFilter);
  }

  /// <summary>
  /// Double Jeopardy completion ends the game only when the model reports GameOver; Final Jeopardy
  /// completion always ends it.
  /// </summary>
  void SetRoundCompleteCallbacks() {
    model.OnRoundComplete(Logic.RoundType.DoubleJeopardy, delegate {
      if (model.GameOver) {
        OnGameOver();
      }
    });
    model.OnRoundComplete(Logic.RoundType.FinalJeopardy, OnGameOver);
  }

  void InitializeCategoryController() {
    categoryController.Initialize(
      model,
      mode,
      logger,
      SelectCategoryAndQuestion(),
      delegate {
        BackToLobby();
      },
      HandleBackButtonPressed,
      inTutorial,
      ShowImpulsePurchaseModal,
      TopBar,
      theme);
  }

  void InitializeQuestionController() {
    questionController.Initialize(
      model,
      stage,
      theme,
      AnswerQuestion(),
      AnswerTimeout(),
      UsePowerUp(),
      Pass()
    );
  }

  void InitializeWageringController() {
    respinWageringController.Initialize(
      theme,
      model,
      mode,
      logger,
      PlaceWager(),
      TopBar,
      ShowImpulsePurchaseModal);

    activeWageringController = respinWageringController;
  }

  void InitializeResultsControllers() {
    interimResultsController.Initialize(
      model,
      mode.ResultsMessageMaker,
      NextRound()
    );

    finalResultsController.Initialize(
      BackToLobbyFromFinalResults,
      Replay(),
      ShowSaveWinStreakModal,
      challengeResultController.ShowChallengeResultModal,
      TopBar
    );
  }

  /// <summary>
  /// Loads an interstitial only for users the mode's minimum ad level allows; the start is logged
  /// only when the load request is accepted, and completion is logged by the callback.
  /// </summary>
  void PreloadInterstitialAd(Model.User user) {
    if (!AdManager.ShouldShowInterstitialAdsForUser(user, mode.MinLevelToShowAds)) return;

    bool requestSuccess = AdManager.LoadInterstitialAd(JeopardyLogger.EndGameAdLoadComplete);
    if (requestSuccess) {
      JeopardyLogger.EndGameAdLoadStart();
    }
  }

  void InitializeImpulsePurchaseModal() {
    // Stores the purchase context so a purchase later delivered by mailbox can be logged against
    // it.
    impulsePurchaseModal.Initialize(delegate (Model.Purchase purchase, ImpulsePurchaseModal.PurchaseContext context) {
      impulsePurchaseContext = context;
      ShowPurchaseModal(purchase, delegate {
        logger.ImpulseStoreProductClick(model, purchase.Reference, context);
      }, delegate {
        logger.ImpulseStoreProductPurchaseButtonClick(model, purchase.Reference, context);
      }, delegate {
        logger.ImpulseStoreProductPurchaseCancelButtonClick(model, purchase.Reference, context);
      });
    }, TopBar);
  }

  void InitializeSubscribersAndLogGameStart(User user, EventData currentEvent) {
    // Every later use of logger, including ChargeForGame and the controller initializers, depends
    // on this assignment.
    logger = mode.Logger;
    mode.AddSubscribers(model);
    logger.StartGame(model);
  }

  /// <summary>
  /// Returns without destroying any view when the stage has no power-ups. With the "power_up_slots"
  /// feature the slots controller is kept; otherwise the respin controller is kept for stages with
  /// respinnable power-ups, and the plain controller for the rest.
  /// </summary>
  void InitializePowerUpController() {
    if (!stage.EnablePowerUps) return;

    if (Feature.Enabled("power_up_slots")) {
      pregamePowerUpSlotsController.Initialize(
        logger,
        theme,
        model,
        mode,
        stage,
        powerUpRespinLogic,
        ShowGameAfterPowerUps,
        ShowPowerUpInfoModalCarousel,
        ShowPowerUpInfoModal,
        ShowImpulsePurchaseModal,
        TopBar
      );
      pregamePowerUpController.DestroyView();
      respinPregamePowerUpController.DestroyView();

      return;
    }

    pregamePowerUpSlotsController.DestroyView();
    if (stageHasRespinnablePowerUps) {
      respinPregamePowerUpController.Initialize(
        logger,
        theme,
        model,
        mode,
        powerUpRespinLogic,
        ShowGameAfterPowerUps,
        ShowPowerUpInfoModalCarousel,
        ShowPowerUpInfoModal,
        ShowImpulsePurchaseModal,
        TopBar
      );
      pregamePowerUpController.DestroyView();
    }
    else {
      pregamePowerUpController.Initialize(
        logger,
        theme,
        model,
        ShowGameAfterPowerUps,
        ShowPowerUpInfoModalCarousel,
        ShowPowerUpInfoModal
      );
      respinPregamePowerUpController.DestroyView();
    }
  }

  /// <summary>
  /// Uses the same selection order as InitializePowerUpController, so the view shown is always the
  /// one that was initialized.
  /// </summary>
  void ShowPregamePowerUps() {
    JeopardyLogger.PowerUpScreenAppeared();
    if (Feature.Enabled("power_up_slots")) {
      pregamePowerUpSlotsController.ShowView();
    }
    else if (stageHasRespinnablePowerUps) {
      respinPregamePowerUpController.ShowView();
    }
    else {
      pregamePowerUpController.ShowView();
    }
  }

  #region Handle Application Status Changes
  /// <summary>
  /// Pause and resume are recorded with RefundManager, alongside the charge recorded in
  /// ChargeForGame.
  /// </summary>
  void OnApplicationPause(bool paused) {
    if (paused) {
      RefundManager.RecordPlayerPaused();
    } else {
      RefundManager.RecordPlayerResumed();
    }
  }
  #endregion

  void SetPowerUpBonus(PowerUpBonus bonus) {
    if (usingPowerUpBonusCheat) return;
    model.PowerUpBonus = bonus;
  }

  /// <summary>
  /// Returns "replay" when the replay rule applies, or else the current round type name passed
  /// through Underscore when a results or between-rounds rule applies; otherwise it returns
  /// "unknown".
  /// </summary>
  string AdLoggingLocation() {
    string logString = "unknown";
    if (AdManager.ShouldShowInterstitialOnReplay(Valrovan.Instance.User, mode.MinLevelToShowAds)) {
      logString = "replay";
    }
    else if (AdManager.ShouldShowInterstitialBeforeResults(Valrovan.Instance.User, mode.MinLevelToShowAds) ||
        AdManager.ShouldShowInterstitialBetweenRounds(Valrovan.Instance.User, mode.MinLevelToShowAds)) {
      logString = model.CurrentRoundType.ToString().Underscore();
    }

    return logString;
  }
}
