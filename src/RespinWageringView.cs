/*
 * Extends the base wagering screen with a paid category shuffle, a rewarded-ad button and a
 * free-shuffle highlight. Initialize runs the base setup and then keeps the top bar, which
 * ShuffleCategories later uses to animate the currency change by the cost stored through
 * SetShuffleInfo. The shuffle button is disabled at the start of a shuffle and is only re-enabled
 * by ResetAfterShuffle, so callers must call it once the shuffle's completion action has run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;

public class RespinWageringView : WageringView
{
  [SerializeField] private Text shuffleCost;
  [SerializeField] private JButton shuffleButton;
  [SerializeField] private GameObject dailyDoubleCategory;
  [SerializeField] private GameObject finalJeopardyCategory;
  [SerializeField] private View.RespinWageringCategoryAnimator respinAnimator;
  [SerializeField] private View.PregamePowerUpRespinButtonAnimator buttonAnimator;
  [SerializeField] private View.RewardedAdButton adButton;

  private View.TopBar topBar;
  private int cost;

  public override View.Player Initialize(string title, View.TopBar topBar, WageringViewData data)
  {
    View.Player player = base.Initialize(title, topBar, data);

    this.topBar = topBar;
    this.topBar.UpdateContents();

    // The final-jeopardy category object is shown only when the title is "final_jeopardy" and
    // data.ShuffleActive is set. Every other case shows the daily-double category.
    bool isFinalJeopardy = title == "final_jeopardy" && data.ShuffleActive;
    dailyDoubleCategory.SetActive(!isFinalJeopardy);
    finalJeopardyCategory.SetActive(isFinalJeopardy);
    respinAnimator.UpdateCategory(data.Category.Name);

    return player;
  }

  public void InitializeAdButton(UnityEngine.Events.UnityAction adAction)
  {
    adButton.Initialize(adAction);
  }

  public void UpdateRewardedAdButton()
  {
    adButton.UpdateDisplayStatus();
    adButton.SetInteractable(true);
  }

  public void HideRewardedAdButton()
  {
    adButton.gameObject.SetActive(false);
  }

  public bool AdIsVisible()
  {
    return adButton.IsVisible();
  }

  public void ShowFreeShuffle()
  {
    respinAnimator.HighlightButton();
    adButton.gameObject.SetActive(false);
  }

  public override void PlayAnimations()
  {
    base.PlayAnimations();
    buttonAnimator.PopIn(null);
  }

  public void SetCategoryShuffleAction(UnityAction shuffleAction)
  {
    shuffleButton.SetAction(shuffleAction);
  }

  public void ShuffleCategories(UnityEngine.Events.UnityAction afterCompleteAction)
  {
    shuffleButton.Interactable = false;
    // The change text uses the cost saved by SetShuffleInfo. If that method has not been called
    // first, the change is 0.
    CurrencyTextAnimProperties currencyAnimProperties = new CurrencyTextAnimPropertiesBuilder()
                                                        .ShowChangeText(true)
                                                        .AmountChangedBy(cost)
                                                        .Build();
    buttonAnimator.Select(false);
    // The top bar is queued to hide only after the currency tween finishes.
    topBar.TweenHardCurrency(currencyAnimProperties, afterTween: () => topBar.QueueHide());
    respinAnimator.ShuffleCategory(afterCompleteAction);
  }

  public void SetShuffleInfo(int cost)
  {
    this.cost = cost;
    shuffleCost.text = cost.ToString();
  }

  public void UpdateCategory(string category, bool tween = false)
  {
    this.respinAnimator.UpdateCategory(category, tween);
  }

  public void ResetAfterShuffle()
  {
    this.shuffleButton.Interactable = true;
    this.buttonAnimator.Reset();
  }
}
