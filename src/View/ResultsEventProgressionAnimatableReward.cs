/*
 * Flies one event reward from its tier icon to the top bar on the results screen. Initialize
 * overlays the animated icon on the reward's first gift at the same size. Move then tweens it back
 * to its own resting spot before the top bar tweens the currency amount. Afterwards the icon
 * either fades out and restores its position and scale for the next reward, or stays in place when
 * reset is off.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DarkTonic.MasterAudio;

namespace View {

    public class ResultsEventProgressionAnimatableReward : MonoBehaviour {
        private const float RESET_FADE_DELAY = 0.25f;
        private const float NORMAL_FADE_DELAY = 0.1f;
        private const float ICON_TWEEN_DURATION = 0.6f;
        private const float MOVE_TWEEN_DURATION = 1.0f;

        [SerializeField] private CanvasGroup currencyCanvasGroup;
        [SerializeField] private Text currencyRewardText;
        [SerializeField] private CurrencyAnimator currencyIconAnimator;
        [SerializeField] private Image currencyTweenableIcon;
        [SerializeField] private RectTransform checkMark;

        private Vector3 originalGiftPosition;
        private RectTransform giftTransform;
        private Model.EventReward reward;
        private int rewardQuantity;
        private bool shouldReset;
        private TopBar topBar;

        public void Initialize(EventReward reward, TopBar topBar, bool shouldReset = true) {
            this.reward = reward.RewardModel;
            this.topBar = topBar;
            this.shouldReset = shouldReset;
            // Uses the same level-based multiplier as the reward views build with.
            rewardQuantity = reward.RewardModel.MultipliedRewardQuantity(StageHelper.EventRewardMultiplier(reward.RewardModel, Valrovan.Instance.User.Level));
            giftTransform = currencyIconAnimator.StaticIcon.rectTransform;
            // The resting position is captured before the icon is moved over the gift, and Reset
            // returns the icon to it.
            originalGiftPosition = giftTransform.localPosition;
            var rect = reward.FirstGiftTransform;
            // Scale matches the gift's width: a 120-wide gift over a 60-wide icon gives a ratio of
            // 2, so the icon is doubled in x and y.
            var ratio = rect.rect.width / giftTransform.rect.width;
            giftTransform.localPosition = Gilbert.ConvertCenterOfRectToLocalPoint(rect, giftTransform);
            giftTransform.localScale = new Vector3(ratio, ratio, 1.0f);
            SetupCurrencyAnimator(reward.FirstGiftSprite);
        }

        public void Move(UnityAction onComplete) {
            currencyCanvasGroup.alpha = 1.0f;
            // After the icon moves back to rest and scales to one over a second, the reward is
            // sent to the top bar while the checkmark scales to full size over 0.1 seconds.
            LeanTweenHelper.MoveToPositionWhileScaling(originalGiftPosition, giftTransform, MOVE_TWEEN_DURATION, Vector3.one, () =>
            {
                SendUpReward(onComplete);
                LeanTween.scale(checkMark, Vector3.one, NORMAL_FADE_DELAY);
            });
        }

        private void SendUpReward(UnityAction onComplete) {
            topBar.TweenCurrencyByAmount(reward.RewardReference, rewardQuantity, currencyIconAnimator, null, () =>
            {
                MasterAudio.FireCustomEvent("finalResultsAwarded", Vector3.zero);
            }, null, () =>
            {
                Reset(onComplete);
            });
        }

        private void Reset(UnityAction onComplete) {
            // With reset off, the icon keeps its final position and alpha, and the callback runs
            // at once.
            if (!shouldReset) {
                onComplete.SafeInvoke();
                return;
            }
            LeanTween.alphaCanvas(currencyCanvasGroup, 0.0f, RESET_FADE_DELAY).setOnComplete(()=> {
                giftTransform.localScale = Vector3.one;
                giftTransform.localPosition = originalGiftPosition;
                currencyIconAnimator.SetOriginalPosition();
                onComplete.SafeInvoke();
            });
        }

        private void SetupCurrencyAnimator(Sprite icon) {
            currencyRewardText.text = TextFormatter.Commas(rewardQuantity);
            currencyIconAnimator.StaticIcon.sprite = icon;
            currencyIconAnimator.SetOriginalPosition();
            currencyIconAnimator.Initialize(true);
            currencyIconAnimator.SetSprite(icon);
        }
    }
}
