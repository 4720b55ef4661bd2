/*
 * Shows a clue's wager amount in comma-formatted text on a background the game theme supplies. Set
 * shows an amount at once and clears any shield. SetAndAnimate counts the text from the old to the
 * new amount while the whole widget pulses. DisplayShield brings the shield in; BreakShield and
 * FadeOutShield fade it out and end in HideShield, which resets the shield for its next
 * appearance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    /// <summary>
    /// The amount at stake on a clue. The point doubler counts it up to the doubled amount; the
    /// no-penalty power-up puts a shield over it that breaks on a wrong answer and fades otherwise.
    /// </summary>
    public class QuestionWager : MonoBehaviour
    {
        private const float AMOUNT_TWEEN_TIME = 0.6f;
        private const float SHIELD_TIME = 0.3f;

        [SerializeField] private Text amountText;
        [SerializeField] private Image background;
        [SerializeField] private Sprite defaultBackground;
        [SerializeField] private CanvasGroup shield;
        [SerializeField] private RectTransform rectTransform;

        public RectTransform RectTransform
        {
            // Falls back to the object's own transform when none is assigned; the cast assumes the
            // widget sits on a UI object.
            get { return rectTransform != null ? rectTransform : (RectTransform)transform; }
        }

        public void Set(int amount, IGameTheme theme)
        {
            amountText.text = TextFormatter.Commas(amount);
            if (theme != null)
            {
                theme.SetupQuestionWager(background, defaultBackground);
            }
            // Clears any shield left over from an earlier clue.
            HideShield();
        }

        public void SetAndAnimate(int oldAmount, int newAmount)
        {
            LeanTweenHelper.TweenCount(amountText, oldAmount, newAmount, AMOUNT_TWEEN_TIME, TextFormatter.Commas);
            // Grows to 1.2 over 0.3 s and, ping-ponging once, shrinks back, so the pulse ends with
            // the 0.6 s count.
            LeanTween.scale(RectTransform, new Vector3(1.2f, 1.2f, 1f), AMOUNT_TWEEN_TIME / 2f)
                .setEase(LeanTweenType.easeOutQuad)
                .setLoopPingPong(1);
        }

        public void DisplayShield()
        {
            shield.gameObject.SetActive(true);
            shield.alpha = 0f;
            // Starting transparent at 1.5 scale makes the shield seem to settle onto the amount.
            shield.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            LeanTween.alphaCanvas(shield, 1f, SHIELD_TIME);
            LeanTween.scale(shield.gameObject, Vector3.one, SHIELD_TIME).setEase(LeanTweenType.easeOutBack);
        }

        /// <summary>
        /// The shield bursts outwards and vanishes; nothing happens when none is shown.
        /// </summary>
        public void BreakShield()
        {
            if (!shield.gameObject.activeSelf)
            {
                return;
            }

            LeanTween.scale(shield.gameObject, new Vector3(1.6f, 1.6f, 1f), SHIELD_TIME).setEase(LeanTweenType.easeOutQuad);
            // The shield object stays active until this fade completes.
            LeanTween.alphaCanvas(shield, 0f, SHIELD_TIME).setOnComplete(HideShield);
        }

        public void FadeOutShield()
        {
            if (!shield.gameObject.activeSelf)
            {
                return;
            }

            LeanTween.alphaCanvas(shield, 0f, SHIELD_TIME).setOnComplete(HideShield);
        }

        private void HideShield()
        {
            shield.alpha = 0f;
            // Undoes the 1.6 scale BreakShield leaves behind.
            shield.transform.localScale = Vector3.one;
            shield.gameObject.SetActive(false);
        }
    }
}
