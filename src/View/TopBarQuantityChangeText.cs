/*
 * Shows a floating quantity change at a given position. It fades in over the first quarter of
 * animTime, fades out over the last quarter and moves with a punch ease for the full time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View {
  public class TopBarQuantityChangeText : MonoBehaviour {
    private const float QUANT_CHANGE_ANIMATION_DISTANCE = +0.7f;

    [SerializeField] private Text quantityChangeText;

    public Text Text { get { return quantityChangeText; } }

    public void Animate(long quantityChange, float animTime, Vector3 numberPosition) {
      gameObject.SetActive(true);
      // With animTime 2, each fade takes 0.5; the fade-out starts at 1.5 and ends at 2.
      float cashChangeAnimTime = animTime / 4;
      Text.transform.position = numberPosition;
      Vector3 newCashTextPos = Text.transform.position + Vector3.down * QUANT_CHANGE_ANIMATION_DISTANCE;
      Text.SetAlpha(0f);
      Text.text = quantityChange.Commas();
      Text.gameObject.SetActive(true);
      LeanTween.alphaText(Text.rectTransform, 1, cashChangeAnimTime);
      // Destroy(this) removes only this component once the fade ends; the GameObject and its text
      // remain.
      LeanTween.alphaText(Text.rectTransform, 0, cashChangeAnimTime).setDelay(cashChangeAnimTime*3).setOnComplete(()=>Destroy(this));
      LeanTween.move(Text.gameObject, newCashTextPos, animTime).setEase(LeanTweenType.punch);
    }
  }
}
