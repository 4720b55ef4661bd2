/*
 * Shows a payout as comma-separated text after RemoveRemainderAfterDigits with digitsToShow, which
 * defaults to 2.
 */
namespace View {
  using Events;
  using Model;
  using UnityEngine;
  using UnityEngine.Events;
  using UnityEngine.UI;
  using Utilities;

  public class PayoutLabel : MonoBehaviour {
    [SerializeField] private Text moneyAmount;
    [SerializeField] private float moneyTweenAnimationTime;
    [SerializeField] private int digitsToShow = 2;

    public void SetPayoutAmount(int payout){
      moneyAmount.text = TextFormatter.Commas(payout.RemoveRemainderAfterDigits(digitsToShow));
    }
  }
}
