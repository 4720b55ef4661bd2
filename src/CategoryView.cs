/*
 * Drives the category board screen by wiring a game theme, player strip, category grid, round
 * header, question counter and the quit, shuffle and rewarded-ad buttons. Callers set the top bar
 * and theme first, because Show uses the top bar and InitializeCategories and ReplaceCategory pass
 * the stored theme on. Show disables input, plays the intro animation, and only its completion
 * callback re-enables the board and starts the reveal pulses. Question selection is wrapped so
 * that any click the game logic does not reject locks the whole board until a caller re-enables
 * it.
 */
using System;
using System.Collections.Generic;
using Game;
using static Game.Logic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using Model;

public class CategoryView : MonoBehaviour {
  [SerializeField]
  private Image background;
  [SerializeField]
  private PrefabInstantiator playersPrefabber;
  [SerializeField]
  private View.Categories categories;
  [SerializeField]
  private View.RoundHeader roundHeader;
  [SerializeField]
  private View.Counter questionCounter;
  [SerializeField]
  private JButton quitButton;
  [SerializeField]
  private Image stageFloor;
  [SerializeField]
  private Text shuffleCost;
  [SerializeField]
  private View.CategoryViewAnimator animator;
  [SerializeField]
  private JButton shuffleButton;
  [SerializeField]
  private View.RewardedAdButton adButton;
  [SerializeField]
  private GameObject themedBorderContainer;

  /// <summary>
  /// Set by InitializeTheme and passed to the categories grid later, so it is null if categories
  /// are built before the theme.
  /// </summary>
  private View.IGameTheme theme;
  private Image shuffleButtonImage;
  /// <summary>
  /// Assigned by SetUpTopBar; Show calls UpdateContents on it and hands it to the animator, so it
  /// must be set before Show.
  /// </summary>
  private View.TopBar topBar;
  private View.Players players;

  /// <summary>
  /// Scale factor for the shuffle button pop in SetShuffleInfo: the button grows to 1.15 times its
  /// size and then returns to 1.
  /// </summary>
  private const float SHUFFLER_BUTTON_POP_SIZE = 1.15f;
  private const float SHUFFLER_BUTTON_POP_TIME = 0.4f;
  private const float SHUFFLER_BUTTON_ALPHA_ON_POP = 0.4f;

  public bool Initialized { get; private set; }
  public RectTransform SelectedQuestionTransform { get { return categories.SelectedQuestionTransform; } }
  public RectTransform SelectedQuestionSubjectTransform { get { return categories.SelectedQuestionSubjectTransform; } }
  public List<GameObject> QuestionGameObjects { get { return categories.QuestionGameObjects; } }
  public List<JButton> QuestionButtons { get { return categories.QuestionButtons; } }
  public View.Players Players { get { return players; } }
  public View.QuestionCounterAnimator QuestionCounterAnimator { get { return animator.QuestionCounterAnimator; } }
  /// <summary>
  /// Looks up the Image on the shuffle button on first access and caches it for later reads.
  /// </summary>
  private Image ShuffleButtonImage {
    get {
      if (shuffleButtonImage == null) {
        shuffleButtonImage = shuffleButton.GetComponent<Image>();
      }
      return shuffleButtonImage;
    }
  }

  public void SetUpTopBar (View.TopBar topBar) {
    this.topBar = topBar;
  }

  public void InitializeAdButton (UnityAction adAction) {
    adButton.Initialize(adAction);
  }

  public void UpdateRewardedAdButton () {
    adButton.UpdateDisplayStatus();
    adButton.SetInteractable(true);
  }

  public void HideRewardedAdButton() {
    adButton.gameObject.SetActive(false);
  }

  public bool AdIsVisible () {
    return adButton.IsVisible();
  }

  public void InitializeTheme (View.IGameTheme theme) {
    this.theme = theme;
    theme.SetFloorSprite(stageFloor);
    theme.SetBackground(background);
    background.gameObject.SetActive(theme.ShowBackground());
    theme.SetBackgroundAdditions(background.transform);
    theme.SetQuestionCounterSprite(questionCounter);
    theme.SetupBorder(themedBorderContainer);
  }

  /// <summary>
  /// Instantiates a new Players prefab on every call and stores only the newest one; the background
  /// flag comes from the theme argument, not the stored theme.
  /// </summary>
  public void InitializePlayers (List<GamePlayer> players, View.IGameTheme theme) {
    this.players = playersPrefabber.Instantiate<View.Players>();
    this.players.Initialize(View.PlayerMode.Category, players); 
    this.players.Background.gameObject.SetActive(theme.ShowPlayerContainerBackground());
  }

  public void InitializeCategories (int[] questionValues, List<Model.Category> categories, List<string> revealedSubjects, Func<int, int, Game.Logic.QuestionSelectionState> selectAction) {
    // Forwards the selection to the caller's logic and, unless the result is Rejected, disables
    // every question and the shuffle button so a second cell cannot be picked during the
    // transition.
    Func<int, int, Game.Logic.QuestionSelectionState> tweenedSelectAction = delegate(int i, int j) {
        var action = selectAction(i, j);
        if (action != Game.Logic.QuestionSelectionState.Rejected) {
            DisableInteractivity(); 
        } 
        return action; 
    };

    this.categories.Initialize(theme, categories, questionValues, revealedSubjects, tweenedSelectAction);
    // Set only after the grid has been built, so callers can check it before touching
    // QuestionButtons or GetCategoryQuestion.
    Initialized = true;
  }

  public void ReplaceCategory(int index, Model.Category cat, int[] amounts, List<string> revealedSubjects, bool reactivate) {
    categories.SetCell(theme, index, cat, amounts, revealedSubjects, reactivate);
  }

  public View.CategoryQuestion GetCategoryQuestion (int categoryIndex, int questionIndex) {
    return categories.GetCategoryQuestion(categoryIndex, questionIndex);
  }

  public void SetRoundHeader(RoundType type) {
    roundHeader.Set(type, true);
  }

  public void InitializeQuestionCount (int total) {
    questionCounter.Initialize(total);
  }

  /// <summary>
  /// In a tutorial the button is hidden and no action is bound; outside one it is shown and given
  /// the action.
  /// </summary>
  public void InitializeQuitButton (bool inTutorial, UnityAction quitAction) {
    if (inTutorial) {
        quitButton.gameObject.SetActive(false);
    } else {
        quitButton.gameObject.SetActive(true);
        quitButton.SetAction(quitAction);
    }
  }

  public void Show (Game.Logic model, bool newRound, UnityAction newRoundAnimationComplete) {
    gameObject.SetActive(true);
    topBar.UpdateContents();
    SetRoundHeader(model.CurrentRoundType);
    // The current question index is total minus remaining, so it is zero-based: with 10 questions
    // and 7 remaining, index 3 is marked current and the counter shows 4 of the token count.
    UpdateQuestionCount(model.RoundRecords[model.CurrentRoundType], model.TotalQuestionsInRound - model.QuestionsRemainingInRound);
    // Input stays off while the intro plays; OnNewRoundAnimationComplete turns it back on.
    DisableInteractivity();
    animator.Initialize(players, topBar, shuffleButton.gameObject);
    animator.Play(newRound, OnNewRoundAnimationComplete(newRoundAnimationComplete));
  }

  public void MakeInteractable () {
    categories.EnableInteractivity();
    shuffleButton.ButtonComponent.enabled = true;
  }
  
  public void DisableInteractivity () {
    categories.DisableInteractivity();

    if (shuffleButton.Interactable) {
      shuffleButton.ButtonComponent.enabled = false;
    }
  }

  public void Disable () {
    gameObject.SetActive(false);
  }

  public void SetSelectedQuestionsAsInactive () {
    categories.SetSelectedQuestionsAsInactive();
  }

  public void SetQuitButtonAction (UnityAction quitAction) {
    quitButton.SetAction(quitAction);
  }

  public void StartRevealAnimations () {
    categories.StartRevealAnimations();
  }

  public void ShuffleCategories (int cost, UnityAction afterHideAction, UnityAction afterCompleteAction) {
    animator.Shuffle(cost, afterHideAction, () => afterCompleteAction());
  }

  /// <summary>
  /// When inactive the button is hidden and the cost text is left unchanged. With tween, the button
  /// scales up over 0.2 seconds, the cost text changes at the peak, then it scales back over 0.2
  /// seconds, so the new number appears mid-pop.
  /// </summary>
  public void SetShuffleInfo (int cost, bool active, bool tween) {
    if (!active) {
      shuffleButton.gameObject.SetActive(false);
      return;
    }

    EnableCategoryShuffler();
    if(tween) {
      LeanTween.scale(shuffleButton.gameObject, Vector3.one * SHUFFLER_BUTTON_POP_SIZE, 0.2f)
                .setEase(LeanTweenType.easeOutQuad)
                .setOnComplete(()=>{
                    shuffleCost.text = cost.ToString();
                    LeanTween.scale(shuffleButton.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeInQuad);
                });
    } else {
      shuffleCost.text = cost.ToString();
    }
  }

  public void SetCategoryShuffleAction (UnityAction shuffleAction) {
    shuffleButton.SetAction(shuffleAction);
  }

  private void UpdateQuestionCount (RoundQuestionAnswerRecord record, int currentQuestion) {
    questionCounter.UpdateQuestionCount(record, currentQuestion);
  }

  private void EnableCategoryShuffler () {
      shuffleButton.Interactable = true;
  }

  /// <summary>
  /// The returned callback enables input, starts the reveal pulses, hides the round particles and
  /// then runs the caller's action, so that action sees an interactive board.
  /// </summary>
  private UnityAction OnNewRoundAnimationComplete (UnityAction onComplete) {
    return delegate {
      MakeInteractable();
      categories.StartRevealAnimations();
      roundHeader.ToggleRoundParticlesVisibility(false);

      // A null callback is allowed and simply skipped.
      if (onComplete != null) {
        onComplete();
      }
    };
  }
}
