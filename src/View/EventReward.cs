/*
 * Represents one event reward tier: it shows the tier's point threshold and event icon and
 * configures a reward element for it. It exposes that element's sprite and transform so other
 * views can animate from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace View {
    public class EventReward : MonoBehaviour {

        private const float INITIAL_SCALE = 0.4f;

        [SerializeField] private Text pointThreshold;
        [SerializeField] private EventRewardElement topReward;
        [SerializeField] private EventRewardElement bottomReward;
        [SerializeField] private EventRewardElement singleReward;
        [SerializeField] private Image eventIcon;

        public Sprite FirstGiftSprite {
            get {
                // Prefers the single-reward element when it is active and enabled, and otherwise
                // uses the top one.
                return singleReward.isActiveAndEnabled ? singleReward.Sprite : topReward.Sprite;
            }
        }

        public Sprite SecondGiftSprite {
            get {
                return bottomReward.Sprite;
            }
        }

        public RectTransform FirstGiftTransform {
            get {
                return singleReward.isActiveAndEnabled ? singleReward.GiftTransform : topReward.GiftTransform;
            }
        }

        public RectTransform SecondGiftTransform {
            get {
                return bottomReward.GiftTransform;
            }
        }

        public Model.EventReward RewardModel { get; private set; }

        public int RewardQuantity { get; set; }

        public void Initialize(int index, Model.EventReward reward, int lastTierClaimed, int multiplier, Sprite eventIcon) {
            RewardModel = reward;
            // A tier counts as claimed once lastTierClaimed reaches its threshold: with a
            // threshold of 500, a value of 500 is claimed and 499 is not.
            bool claimed = lastTierClaimed >= reward.PointThreshold;
            pointThreshold.text = TextFormatter.Commas(reward.PointThreshold);
            singleReward.Initialize(claimed, index, reward.MultipliedRewardQuantity(multiplier), reward.RewardReference);
            // Initialize always uses the single layout and hides the top and bottom elements.
            topReward.gameObject.SetActive(false);
            bottomReward.gameObject.SetActive(false);
            this.eventIcon.sprite = eventIcon;
        }

        public void Pop(UnityAction onComplete = null) {
            // Only the single element pops. When it is inactive, nothing animates and onComplete
            // is never called.
            if (singleReward.isActiveAndEnabled) {
                singleReward.Pop(onComplete);
            } else {
            }
        }
    }
}
