/*
 * Drives the event-points progression panel on the final results screen through Animator triggers
 * and LeanTween. Show stores the parent results animator, and both the show-complete hook and the
 * end of the point increase call its Continue, so Show must come first. The fade and slide calls
 * each store one completion callback, which the matching animation-complete hook runs. Gift
 * rewards are animated by a queue of steps built per reward.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View {

    public partial class EventProgressionAnimator : MonoBehaviour {

        private const float INCREASE_TWEEN_DURATION = 1.0f;
        private const float DELAY_DURATION = 1.0f;
        private const float FADE_DURATION = 0.5f;

        [SerializeField] private Animator animator;
        [SerializeField] private Slider slider;
        [SerializeField] private CanvasGroup particles;
        [SerializeField] private Text eventPoints;
        [SerializeField] private RectTransform progressionRectTransform;
        [SerializeField] private ResultsEventProgressionAnimatableReward animatableReward;
        private Queue<UnityAction> q;
        private FinalResultsViewAnimator parent;
        private UnityAction whenFadeComplete;
        private UnityAction whenSlidOffToTheLeft;

        public RectTransform ProgressionRectTransform {
            get {
                return progressionRectTransform;
            }
        }

        /// <summary>
        /// Turns the Animator component off, which stops its animation updates.
        /// </summary>
        public void Disable() {
            animator.enabled = false;
        }

        public void Show(FinalResultsViewAnimator parent) {
            this.parent = parent;
            animator.SetTrigger("Show");
        }

        public void SlideOffToTheLeft(UnityAction onComplete = null) {
            whenSlidOffToTheLeft = onComplete;
            animator.SetTrigger("SlideOffToTheLeft");
        }

        /// <summary>
        /// MakeInvisible and MakeVisible share whenFadeComplete, so a second fade request made
        /// before the first finishes replaces the first callback.
        /// </summary>
        public void MakeInvisible(UnityAction onComplete = null) {
            whenFadeComplete = onComplete;
            animator.SetTrigger("FadeOut");
        }

        public void MakeVisible(UnityAction onComplete = null) {
            whenFadeComplete = onComplete;
            animator.SetTrigger("FadeIn");
        }

        /// <summary>
        /// The counter and the slider tween over the same one second. Particles fade in as the
        /// slider tween starts and fade out when it ends, and at that point the parent continues.
        /// </summary>
        public void AnimatePointIncrease(int start, int finish, float sliderStart, float sliderFinish) {
            LeanTweenHelper.TweenCount(eventPoints, start, finish, INCREASE_TWEEN_DURATION, count => count.ToString());
            LeanTweenHelper.TweenSlider(slider, sliderStart, sliderFinish, INCREASE_TWEEN_DURATION)
            .setOnStart(() => {
                LeanTween.alphaCanvas(particles, 1.0f, FADE_DURATION);
            }).setOnComplete(() => {
                LeanTween.alphaCanvas(particles, 0.0f, FADE_DURATION);
                parent.Continue();
            });
        }

        public void AnimateGifts(List<EventReward> rewards, TopBar topBar) {
            q = new Queue<UnityAction>();
            for (int i = 0; i < rewards.Count; ++i) {
                var reward = rewards[i];
                // Each reward queues two steps: initialize and pop, then hide and move. The third
                // argument is true for every reward except the last; for example, three rewards
                // give six steps with the flags true, true, false.
                var last = i == rewards.Count - 1;
                q.Enqueue(() =>
                {
                    InitializeAnimatableRewardAndPop(reward, topBar, !last);
                });
                q.Enqueue(MakeInvisibleAndMoveAnimatableReward);
            }
            q.Consume();
        }

        public void OnShow() {
            parent.Continue();
        }

        public void OnSlideOffToTheLeftComplete() {
            whenSlidOffToTheLeft.SafeInvoke();
        }

        public void OnFadeComplete() {
            whenFadeComplete.SafeInvoke();
        }
    }

}
