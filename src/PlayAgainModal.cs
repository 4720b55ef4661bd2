/*
 * Fills the replay prompt from a stage: mastery stars when the stage is eligible, the stage icon,
 * the rounded top payout and the cost. The layout branches on whether the user can afford the
 * cost. If so, it shows the play-again ribbon and button with the price; if not, it shows the
 * store button. Both buttons take the Submit action, and the close button takes the Close action.
 * The actions dictionary must contain both keys, because the indexer throws KeyNotFoundException
 * for a missing key.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

using StageArtInfo = StageExtensions.StageArtInfo;

/// <summary>
/// Prompt for replaying stages.
/// </summary>
public class PlayAgainModal : Modal<Model.Stage>
{
  [SerializeField] private Image stage;
  [SerializeField] private Text playAgainButtonCost;
  [SerializeField] private Text messageWithStageName;
  [SerializeField] private JButton goToStoreButton;
  [SerializeField] private JButton playAgainButton;
  [SerializeField] private Image playAgainRibbon;
  [SerializeField] private Image valrovanImage;
  [SerializeField] private View.PayoutLabel payoutLabel;
  [SerializeField] private StageMasteryStars stars;

  public override void Show(Model.Stage obj, Dictionary<ModalAction, UnityAction> actions)
  {
    if (obj.IsEligibleForStageMastery)
    {
      stars.Initialize(obj.Stats.MasteryTierCompleted, false);
    }

    stage.sprite = obj.Icon("set");

    // The stage's top currency reward passes through RemoveRemainderAfterDigits with 3 before
    // display.
    payoutLabel.SetPayoutAmount(NumericExtensions.RemoveRemainderAfterDigits(obj.MaxCurrencyRewarded(Valrovan.Instance.User), 3));

    GameCost gameCost = obj.Cost(Valrovan.Instance.User.Level);

    if (Valrovan.Instance.User.CanAfford(gameCost.Amount, gameCost.ItemReference))
    {
      messageWithStageName.text = TranslationStore.GetTranslation("valrovan.replay_stage", obj.Name);
      valrovanImage.sprite = ValrovanEmotionExtensions.Sprite(ValrovanEmotion.CueCard);
      // A negative x scale mirrors the image; the other branch sets the scale back to one because
      // the same instance can be shown again.
      valrovanImage.transform.localScale = new Vector3(-1, 1, 1);
      playAgainRibbon.gameObject.SetActive(true);
      playAgainButton.gameObject.SetActive(true);
      playAgainButton.SetAction(actions[ModalAction.Submit]);
      goToStoreButton.gameObject.SetActive(false);

      // The price text is set only in the affordable branch, where its button is visible.
      playAgainButtonCost.text = TextFormatter.Cash(gameCost.Amount);
    }
    else
    {
      messageWithStageName.text = TranslationStore.GetTranslation("valrovan.replay_stage_not_enough_soft_currency", obj.Name);
      valrovanImage.sprite = ValrovanEmotionExtensions.Sprite(ValrovanEmotion.PointingUp);
      valrovanImage.transform.localScale = Vector3.one;
      playAgainRibbon.gameObject.SetActive(false);
      playAgainButton.gameObject.SetActive(false);
      goToStoreButton.gameObject.SetActive(true);
      goToStoreButton.SetAction(actions[ModalAction.Submit]);
    }

    CloseButton.SetAction(actions[ModalAction.Close]);
    gameObject.SetActive(true);
  }
}
