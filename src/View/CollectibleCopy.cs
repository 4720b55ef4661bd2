/*
 * Shows a copy of a sprite that pops in at the center of a spawn rectangle and then flies into its
 * parent's layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class CollectibleCopy : MonoBehaviour
    {
        private const float FadeTime = .5f;
        private const float MaxScale = 1.5f;
        private const float FlyTime = .5f;

        [SerializeField]
        private RectTransform rectTransform;

        [SerializeField]
        private Image image;

        [SerializeField]
        private Canvas canvas;

        [SerializeField]
        private LayoutElement layoutElement;
        
        public void Initialize(Sprite sprite, RectTransform spawnPoint)
        {
            image.sprite = sprite;

            // Taken out of the layout so the position set below is not overridden; FlyToParent
            // puts it back in the layout when it arrives.
            layoutElement.ignoreLayout = true;

            rectTransform.localPosition = spawnPoint.ConvertCenterOfRectToLocalPoint(rectTransform);

            LeanTweenHelper.PopAndFadeInImage(image, MaxScale, FadeTime);
        }

        public void FlyToParent(float delay)
        {
            canvas.overrideSorting = true;

            // Moving to local zero lands on the parent's origin. The start waits delay plus 0.5 s,
            // so a delay of 0.2 starts the flight at 0.7 s and ends it at 1.2 s.
            LeanTween.moveLocal(gameObject, Vector3.zero, FlyTime)
                .setEase(LeanTweenType.easeOutQuad)
                .setDelay(delay + FlyTime)
                .setOnComplete(() =>
                {
                    layoutElement.ignoreLayout = false;
                    canvas.overrideSorting = false;
                });
        }
    }
}
