/*
 * Hard-currency version of the currency bar: it points the shared animator's hard-currency
 * callbacks back to the base completion handlers and shows an info bubble on expand and hides it
 * on contract.
 */
using UnityEngine;

namespace View {
  public class HardCurrencyBar : CurrencyBar {
    [SerializeField] private InfoBubbleAnimator infoBubble;

    public override void InitializeAnimator() {
      CurrencyBarAnimator.InitializeForHardCurrency(OnFinishedExpanding, OnFinishedContracting);
    }

    public override void Expand(bool showInfoBubble = true) {
      // An expand can start only from Closed; a call made while the bar is opening, open or
      // closing does nothing.
      if (!ReadyToExpand) {
        return;
      }

      base.Expand(showInfoBubble);
      CurrencyBarAnimator.ExpandHardCurrency();
      if (showInfoBubble) {
        infoBubble.Show();
      }
    }

    public override void Contract() {
      if (!ReadyToContract) {
        return;
      }

      base.Contract();
      CurrencyBarAnimator.ContractHardCurrency();
      infoBubble.Hide();
    }
  }
}
