/*
 * Shows a streak count and animates a change of it. The new number slides into the old number's
 * place while the old one slides the same distance further. On completion the text is copied over
 * and both labels go back to their starting positions, so the animation can run again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class WinStreakHeader : MonoBehaviour {
  [SerializeField] private TextMeshProUGUI amountText;
  [SerializeField] private TextMeshProUGUI newAmountText;
  [SerializeField] private GameObject winBarCoin;
  [SerializeField] private GameObject resultsCoin;

  public GameObject WinBarCoin { get { return winBarCoin; } }
  public GameObject ResultsCoin { get { return resultsCoin; } }

  private Vector3 initialAmountTextPos;
  private Vector3 initialNewAmountTextPos;
  
  public void Initialize(int amount) {
    amountText.text = amount.ToString();
  }

  public void AnimateAmountChange(int newAmount, float time, UnityAction onComplete = null) {
    // Positions are captured on each call and restored in OnAnimationComplete.
    initialAmountTextPos = amountText.transform.position;
    initialNewAmountTextPos = newAmountText.transform.position;
    
    newAmountText.text = newAmount.ToString();
    newAmountText.gameObject.SetActive(true);
    // The offset from the new label to the old one is also applied to the old label, so both move
    // the same distance in the same direction.
    Vector3 moveOffset = initialAmountTextPos - initialNewAmountTextPos;

    LeanTween.move(newAmountText.gameObject, amountText.transform.position, time)
      .setOnComplete(() => OnAnimationComplete(onComplete));
    LeanTween.move(amountText.gameObject, amountText.transform.position + moveOffset, time);
  }

  private void OnAnimationComplete(UnityAction onComplete) {
    amountText.text = newAmountText.text;
    amountText.transform.position = initialAmountTextPos;
    newAmountText.transform.position = initialNewAmountTextPos;
    onComplete.SafeInvoke();
  }
}
