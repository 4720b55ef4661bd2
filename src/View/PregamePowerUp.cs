/*
 * One pregame power-up card. Populate fills the text and hides the icon, label and text.
 * StartCyclePowerupsAnimation flips the icon through every power-up sprite on a repeating tween.
 * Reveal cancels that tween and shows the real icon and NEW label, then slides title and body in
 * while fading the text, and fires an audio event. Initialize must come first, since it stores the
 * timings and creates the tween collection.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace View {
    public class PregamePowerUp : MonoBehaviour {
        /// <summary>
        /// Text fade takes the delay between power-ups divided by 8. A 0.4 delay gives a 0.05 fade,
        /// and slides of 0.1 that start after 0.05.
        /// </summary>
        protected const int FRACTION_OF_DELAY_BETWEEN_POWERUP_FADES_TO_FADE_TEXT = 8;
        protected const float MULTIPLE_OF_FADE_IN_TIME_TO_PULSE_BORDER = 1.5f;
        protected const float BORDER_PULSE_ALPHA = 0.5f;
        [SerializeField] private CanvasGroup textCanvasGroup;
        [SerializeField] private Text title;
        [SerializeField] private Text body;
        [SerializeField] private Image icon;
        [SerializeField] private GameObject newLabel;
        [SerializeField] private GameObject tapText;

        private float introAnimationBaseLength;
        private float introAnimationDelayBetweenPowerups;
        private int numberOfPowerUpsToFlipThroughInIntroAnimation;
        private List<Sprite> allPowerUpSpritesList;
        /// <summary>
        /// Last rounded tween step shown; the sprite is reassigned only when the rounded value
        /// changes.
        /// </summary>
        private int lastAnimationStep;
        private RunningTween powerUpTween;
        private TweenCollection collection;

        public PowerUpType Type { get; set; }

        protected float TextFadeInDuration { get { return introAnimationDelayBetweenPowerups / FRACTION_OF_DELAY_BETWEEN_POWERUP_FADES_TO_FADE_TEXT; } }
        protected Vector3 OriginalTitlePosition { get; set; }
        protected Vector3 OriginalBodyPosition { get; set; }

        public virtual void Initialize(PowerUpType type, List<Sprite> allPowerUpSpritesList,
                            float introAnimationBaseLength, float introAnimationDelayBetweenPowerups,
                            int numberOfPowerUpsToFlipThroughInIntroAnimation) {
            this.numberOfPowerUpsToFlipThroughInIntroAnimation = numberOfPowerUpsToFlipThroughInIntroAnimation;
            this.introAnimationDelayBetweenPowerups = introAnimationDelayBetweenPowerups;
            this.introAnimationBaseLength = introAnimationBaseLength;
            Populate(type);
            this.allPowerUpSpritesList = allPowerUpSpritesList;
            collection = new TweenCollection();
        }

        public void Populate(PowerUpType type) {
            title.text = type.Name().ToUpper();
            body.text = type.Description();
            Type = type;
            icon.gameObject.SetActive(false);
            newLabel.SetActive(false);
            textCanvasGroup.alpha = 0f;
        }

        public void StartCyclePowerupsAnimation() {
            tapText.SetActive(true);
            newLabel.SetActive(false);
            icon.gameObject.SetActive(true);
            powerUpTween = TweenThroughPowerUpSprites();
        }

        public void Reveal() {
            // Reveal relies on StartCyclePowerupsAnimation having created powerUpTween. Cancelling
            // the collection stops text tweens left from an earlier reveal.
            powerUpTween.Cancel(false);
            collection.Cancel(true);
            ShowRealPowerUp();
            MasterAudio.FireCustomEvent("powerupRevealed", Vector3.zero, true);
        }

        /// <summary>
        /// IsUnseen is read here, before the controller's MarkSeen call that follows Reveal, so a
        /// first reveal still shows NEW.
        /// </summary>
        protected virtual void ShowRealPowerUp() {
            icon.sprite = Type.Icon();
            tapText.SetActive(false);
            newLabel.SetActive(Type.IsUnseen());
            // A default (zero) vector marks "not captured yet", so the resting positions are
            // recorded before the first shift and not overwritten with shifted ones later.
            if (OriginalTitlePosition == default(Vector3)) {
                OriginalTitlePosition = title.rectTransform.localPosition;
            }
            if (OriginalBodyPosition == default(Vector3)) {
                OriginalBodyPosition = body.rectTransform.localPosition;
            }
            // Text starts 100 units left, then moves back over twice the fade duration. The
            // completion callbacks snap it exactly to its resting place.
            title.rectTransform.localPosition -= new Vector3(100f, 0);
            body.rectTransform.localPosition -= new Vector3(100f, 0);
            collection.Add(new RunningTween(LeanTween.moveLocal(title.gameObject, OriginalTitlePosition, TextFadeInDuration * 2f).setDelay(TextFadeInDuration).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() => {
                title.rectTransform.localPosition = OriginalTitlePosition;
            })));
            collection.Add(new RunningTween(LeanTween.moveLocal(body.gameObject, OriginalBodyPosition, TextFadeInDuration * 2f).setDelay(TextFadeInDuration).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() => {
                body.rectTransform.localPosition = OriginalBodyPosition;
            })));
            // Fades from the alpha of 0 that Populate set up to 1.
            collection.Add(new RunningTween(LeanTween.alphaCanvas(textCanvasGroup, 1f, TextFadeInDuration).setDelay(TextFadeInDuration).setOnComplete(() => {
                textCanvasGroup.alpha = 1f;
            })));
        }

        /// <summary>
        /// Tweens a value from 0 to the flip count over twice the base length, repeating forever.
        /// The rounded value modulo the sprite count picks the sprite: with 4 sprites, step 6 shows
        /// sprite 2.
        /// </summary>
        private RunningTween TweenThroughPowerUpSprites() {
            return new RunningTween(LeanTween.value(icon.gameObject, new System.Action<float>((tweenVal) => {
                int iterationIndex = Mathf.RoundToInt(tweenVal);
                if (lastAnimationStep == iterationIndex) {
                    return;
                }
                lastAnimationStep = iterationIndex;
                icon.sprite = allPowerUpSpritesList[iterationIndex % allPowerUpSpritesList.Count];
            }), 0f, numberOfPowerUpsToFlipThroughInIntroAnimation, introAnimationBaseLength * 2).setRepeat(-1));
        }
    }
}
