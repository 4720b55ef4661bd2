/*
 * Builds the shared wagering screen for daily doubles and final jeopardy from a WageringViewData.
 * Initialize wires up the theme, headers, category, counter and submit button, instantiates the
 * players and configures the wager slider. It then hands the players to the animator and returns
 * the user's view player. The slider counts in wager increments; each change is converted back to
 * an amount and passed to data.ChangeBetAction, and the amount that call returns decides which
 * arrow buttons are shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;

public class WageringView : MonoBehaviour
{
  [SerializeField] private Utilities.PrefabInstantiator playersPrefabber;
  [SerializeField] private JButton submitButton;
  [SerializeField] private Text categoryText;
  [SerializeField] private TextType ptsSizeOnWageringAmount;
  [SerializeField] private Slider wageringSlider;
  [SerializeField] private View.QuestionWager wager;
  [SerializeField] private View.QuestionCollectible collectible;
  [SerializeField] private View.Counter questionCounter;
  [SerializeField] private GameObject dailyDoubleHeaderBackground;
  [SerializeField] private GameObject finalJeopardyHeaderBackground;
  [SerializeField] private GameObject finalJeopardyTitleFrame;
  [SerializeField] private GameObject dailyDoubleContentBackground;
  [SerializeField] private GameObject finalJeopardyContentBackground;
  [SerializeField] private View.RoundHeader finalJeopardyRoundHeader;
  [SerializeField] private JButton wagerUp;
  [SerializeField] private JButton wagerDown;
  [SerializeField] private View.WageringViewAnimator animator;
  [SerializeField] private List<GameObject> thingsToShowOverDailyDoubleFTUE;
  [SerializeField] private View.QuestionEventPoints eventPoints;
  [SerializeField] private UnityEngine.UI.Image themedBackground;
  [SerializeField] private UnityEngine.UI.Image stageBorderLeft;
  [SerializeField] private UnityEngine.UI.Image stageBorderRight;
  [SerializeField] private UnityEngine.UI.Image stageBorderTop;
  [SerializeField] private UnityEngine.UI.Image stageBorderBottom;
  [SerializeField] private UnityEngine.UI.Image stageFloor;
  [SerializeField] private GameObject themedBorderContainer;

  private string title;
  private View.IGameTheme theme;
  private View.Players players;

  public View.Players Players { get { return this.players; } }

  public virtual View.Player Initialize(string title, View.TopBar topBar, WageringViewData data)
  {
    bool isFinalJeopardy = (title == "final_jeopardy");

    this.theme = data.Theme;

    // Each arrow steps the slider by one unit, which is one wager increment. The change then goes
    // through the onValueChanged listener below.
    this.wagerUp.SetAction(() => this.wageringSlider.value++);
    this.wagerDown.SetAction(() => this.wageringSlider.value--);

    this.theme.SetupHeaderForWagering(dailyDoubleHeaderBackground.gameObject, finalJeopardyHeaderBackground.gameObject, finalJeopardyTitleFrame, isFinalJeopardy);
    this.dailyDoubleContentBackground.gameObject.SetActive(!isFinalJeopardy);
    this.finalJeopardyContentBackground.gameObject.SetActive(isFinalJeopardy);

    this.collectible.Initialize(theme.CollectibleForQuestion());
    this.categoryText.text = data.Category.Name;
    this.submitButton.SetAction(data.SubmitAction);
    this.questionCounter.Initialize(data.TotalQuestionsInRound, true);
    this.questionCounter.UpdateQuestionCount(data.QuestionAnswerRecord, data.CurrentQuestion);
    this.eventPoints.Initialize(data.Theme);

    this.InitializeTheme(isFinalJeopardy);
    // Players must exist before the loop below and before the animator is initialized, because
    // both use this.players.
    this.InitializePlayers(data.SortedPlayers);

    foreach (Model.GamePlayer modelPlayer in data.SortedPlayers)
    {
      View.Player viewPlayer = this.players.ViewPlayerFromModelPlayer(modelPlayer);

      // Hide AIs that don't have money.
      if (isFinalJeopardy && modelPlayer.AI && modelPlayer.Winnings <= 0)
      {
        viewPlayer.Hide();
      }
    }

    // Integer division floors the minimum, e.g. a minimum of 250 with an increment of 100 gives
    // slider value 2.
    this.wageringSlider.minValue = data.MinWager / data.WagerIncrement;
    // Adding the increment minus one before dividing rounds up, e.g. a maximum of 1050 with an
    // increment of 100 gives 1149 / 100 = 11.
    this.wageringSlider.maxValue = (data.MaxWager + data.WagerIncrement - 1) / data.WagerIncrement;//round up the whole thing

    if (data.CurrentWager == data.MaxWager)
    {
      //this removes some error from roundoff when the user presses all in.
      this.wageringSlider.value = this.wageringSlider.maxValue;
    }
    else
    {
      // The current wager is floored to whole increments, e.g. 470 with an increment of 100 gives
      // 4.
      this.wageringSlider.value = data.CurrentWager / data.WagerIncrement;
    }

    // Clearing earlier listeners keeps repeated Initialize calls from stacking handlers.
    this.wageringSlider.onValueChanged.RemoveAllListeners();
    this.wageringSlider.onValueChanged.AddListener((value) =>
    {
      // The slider value is scaled back to an amount. The amount returned by ChangeBetAction, not
      // the requested one, drives the arrows.
      int newAmount = Mathf.RoundToInt(value * data.WagerIncrement);
      int calculatedChange = data.ChangeBetAction(newAmount);
      this.ShowArrows(calculatedChange, data.MinWager, data.MaxWager);
    });

    // The initial arrows use the current wager directly, before any slider change.
    this.ShowArrows(data.CurrentWager, data.MinWager, data.MaxWager);

    this.animator.Initialize(players, isFinalJeopardy);

    return this.players.UserPlayer;
  }

  public void InitializePlayers(List<Model.GamePlayer> players)
  {
    this.players = playersPrefabber.Instantiate<View.Players>();
    this.players.Initialize(View.PlayerMode.Wagering, players);
    this.players.SetPlayerPositions();
    this.players.MakeAITranslucent(false);
  }

  public void ShowDailyDoubleFTUE(UnityEngine.Events.UnityAction<DailyDoubleFTUEModalData> showDailyDoubleFTUEModalAction)
  {
    // The serialized list is copied so that adding players does not change it.
    List<GameObject> thingsToShow = new List<UnityEngine.GameObject>(this.thingsToShowOverDailyDoubleFTUE);

    foreach (View.Player player in this.Players.PlayersList)
    {
      thingsToShow.Add(player.gameObject);
    }

    List<GameObject> playerRanks = this.players.PlayerRanks.Map(a => a.gameObject);

    DailyDoubleFTUEModalData data = new DailyDoubleFTUEModalData(new Translateable("ftue.daily_double"), thingsToShow, playerRanks, this.submitButton);

    showDailyDoubleFTUEModalAction(data);
  }

  public virtual void PlayAnimations()
  {
    this.animator.BeginAnimation(null);
  }

  public void UpdateWagerAmount(int amount)
  {
    this.wager.Set(amount, this.theme);
  }

  public void UpdateCollectible(Sprite collectible)
  {
    this.collectible.Initialize(collectible);
  }

  private void InitializeTheme(bool finalJeopardy)
  {
    this.theme.SetFloorSprite(stageFloor);
    this.theme.SetBackground(this.themedBackground);
    this.themedBackground.gameObject.SetActive(this.theme.ShowBackground());

    this.theme.SetQuestionCounterSprite(this.questionCounter);
    // The theme decides whether the border container is active, and only then are its child images
    // added to the blackout list. This runs before animator.Initialize, so those images are greyed
    // as well.
    this.theme.SetupBorderForWagering(this.themedBorderContainer, this.stageBorderTop, this.stageBorderLeft, this.stageBorderRight, this.stageBorderBottom, finalJeopardy, questionCounter.gameObject);

    if (this.themedBorderContainer.activeSelf)
    {
      Image[] images = this.themedBorderContainer.GetComponentsInChildren<Image>();

      foreach ( Image image in images )
      {
        this.animator.AddToBlackoutList(image);
      }
    }
  }

  private void ShowArrows(int calculatedChange, int min, int max)
  {
    // Each arrow hides when the amount equals its bound, e.g. at the maximum only the down arrow
    // remains.
    this.wagerDown.gameObject.SetActive(calculatedChange != min);
    this.wagerUp.gameObject.SetActive(calculatedChange != max);
  }
}
