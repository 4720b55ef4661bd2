/*
 * Fills a limited-time offer card from a PlayerOffer. The card shows a countdown clock fed by the
 * offer's remaining time and one item view per offer output. It also shows a background chosen by
 * which currencies the outputs give, the store price string, a name translated from "lto." plus
 * the offer group, and the savings percent. Output views from any earlier call are destroyed
 * first.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using TMPro;

namespace View
{

  public class LimitedDealDisplay : MonoBehaviour
  {

    #region Inspector

    [SerializeField] private PrefabInstantiator clockPrefabber;
    [SerializeField] private MultiPrefabInstantiator purchasePrefabber;
    [SerializeField] private Text iapCost;
    [SerializeField] private TextMeshProUGUI name;
    [SerializeField] private TextMeshProUGUI savings;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Sprite jdBackground;
    [SerializeField] private Sprite gbBackground;
    [SerializeField] private Sprite jdGbBackground;

    #endregion


    #region Initialization

    public void Initialize(PlayerOffer playerOffer)
    {
      purchasePrefabber.DestroyAllObjects();

      InitializeClock(playerOffer);
      InitializeOutputs(playerOffer.Offer.Outputs);
      InitializeBackground(playerOffer.Offer.Outputs.Map(output => output.RewardReference));

      iapCost.text = playerOffer.Offer.Purchase.PriceString();
      name.text = TranslationStore.GetTranslation("lto." + playerOffer.OfferGroup);

      savings.text = OfferSavingsCalculator.Get(playerOffer.Offer).Percent(true);
    }

    private void InitializeClock(PlayerOffer playerOffer)
    {
      var clock = clockPrefabber.Instantiate<ClockWithInfoText>();
      // The clock reads TimeRemaining through a delegate, so it follows the offer as it counts
      // down instead of showing a value fixed at setup.
      clock.Initialize(() => playerOffer.TimeRemaining, null);
      clock.SetInfoText("starter_pack.offer_ends_in");
      clock.StartTicking();
    }

    private void InitializeOutputs(List<OfferOutput> outputs)
    {
      foreach (var output in outputs)
      {
        var purchase = purchasePrefabber.InstantiateOneOfMany<LimitedDealPurchase>();
        purchase.Initialize(output.RewardReference, output.Quantity);
      }
    }

    private void InitializeBackground(List<string> outputs)
    {
      bool softCurrency = outputs.Contains("soft_currency");
      bool hardCurrency = outputs.Contains("hard_currency");
      // Both currencies pick the combined sprite, and soft currency alone picks its own. Any other
      // mix, including hard currency alone or neither, falls to the last sprite.
      if (softCurrency && hardCurrency)
      {
        backgroundImage.sprite = jdGbBackground;
      }
      else if (softCurrency)
      {
        backgroundImage.sprite = jdBackground;
      }
      else
      {
        backgroundImage.sprite = gbBackground;
      }
    }

    #endregion

  }

}
