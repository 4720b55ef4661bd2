using UnityEngine;
using UnityEngine.UI;

namespace View
{
    /// <summary>
    /// One collectible granted in the game, shown on the results screen as its icon and count; its
    /// icon can fly to the collectible tier panel.
    /// </summary>
    public class FinalResultsCollectible : MonoBehaviour
    {
        private const float ICON_TWEEN_TIME = 0.5f;

        [SerializeField] private Image icon;
        [SerializeField] private Text quantityText;

        public Model.PlayerCollectible PlayerCollectibleModel { get; private set; }

        public int Count { get; private set; }

        public void Initialize(Model.PlayerCollectible collectible, int count)
        {
            PlayerCollectibleModel = collectible;
            Count = count;
            icon.sprite = collectible.Collectible.Icon("Small");
            quantityText.text = "x" + TextFormatter.Cash(count);
        }

        /// <summary>
        /// Flies the icon onto the target, shrinking it as it goes. The returned tweens can be
        /// delayed together by the caller.
        /// </summary>
        public TweenCollection TweenIconTo(RectTransform target)
        {
            Vector3 destination = Gilbert.ConvertCenterOfRectToLocalPoint(target, icon.rectTransform);

            var tweens = new TweenCollection();
            tweens.Add(LeanTween.scale(icon.rectTransform, new Vector3(0.5f, 0.5f, 1f), ICON_TWEEN_TIME)
                .setEase(LeanTweenType.easeInQuad));
            tweens.Add(LeanTween.move(icon.rectTransform, destination, ICON_TWEEN_TIME)
                .setEase(LeanTweenType.easeInQuad)
                .setOnComplete(() => icon.gameObject.SetActive(false)));
            return tweens;
        }
    }
}
