using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    /// <summary>
    /// The category name on the wager screen and its shuffle: the name flips out and the new one
    /// flips in, and the shuffle button can be made to glow when a free shuffle is on offer.
    /// </summary>
    public class RespinWageringCategoryAnimator : MonoBehaviour
    {
        private const float FLIP_TIME = 0.25f;
        private const float HIGHLIGHT_TIME = 0.6f;

        [SerializeField] private Text categoryText;
        [SerializeField] private RectTransform categoryCard;
        [SerializeField] private CanvasGroup buttonHighlight;

        private string pendingCategory;
        private bool shuffling;

        /// <summary>
        /// Shows the name; with tween the card flips to it. During a shuffle the name waits for the
        /// card to turn.
        /// </summary>
        public void UpdateCategory(string category, bool tween = false)
        {
            if (shuffling)
            {
                pendingCategory = category;
                return;
            }

            if (!tween)
            {
                categoryText.text = category;
                return;
            }

            Flip(() => categoryText.text = category, null);
        }

        public void HighlightButton()
        {
            buttonHighlight.gameObject.SetActive(true);
            buttonHighlight.alpha = 0f;
            LeanTween.alphaCanvas(buttonHighlight, 1f, HIGHLIGHT_TIME)
                .setEase(LeanTweenType.easeInOutSine)
                .setLoopPingPong();
        }

        /// <summary>
        /// Turns the card away and back; a category set meanwhile shows on its way back. Then
        /// afterComplete runs.
        /// </summary>
        public void ShuffleCategory(UnityAction afterComplete)
        {
            shuffling = true;
            pendingCategory = null;
            Flip(() =>
            {
                shuffling = false;
                if (pendingCategory != null)
                {
                    categoryText.text = pendingCategory;
                    pendingCategory = null;
                }
            }, afterComplete);
        }

        private void Flip(UnityAction atHalfway, UnityAction onComplete)
        {
            LeanTween.scale(categoryCard, new Vector3(1f, 0f, 1f), FLIP_TIME)
                .setEase(LeanTweenType.easeInQuad)
                .setOnComplete(() =>
                {
                    atHalfway.SafeInvoke();
                    LeanTween.scale(categoryCard, Vector3.one, FLIP_TIME)
                        .setEase(LeanTweenType.easeOutQuad)
                        .setOnComplete(() => onComplete.SafeInvoke());
                });
        }
    }
}
