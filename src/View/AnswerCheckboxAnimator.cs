/*
 * Plays a checkbox pop-in, optionally followed by a shine, and then a one-shot completion
 * callback. BeginAnimation stores the shine flag and callback, shows the object and fires PopIn.
 * When FinishedAnimating is called, it either completes at once or waits, shines and then
 * completes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View {
    public class AnswerCheckboxAnimator :  MonoBehaviour {

        #region Static /////////////////////////////

        private const float DELAY_BETWEEN_ANIM_AND_SHINE = 0.25f;

        #endregion

        #region Inspector ///////////////////////////

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private GenericShineAnimator shineAnimator;

        [SerializeField]
        private ParticleSystem particleSystem;

        #endregion

        #region Fields /////////////////////////////

        private UnityAction onComplete;

        private bool shineAfterAnimation;

        #endregion
        #region Methods ////////////////////////////

        public float ParticleSystemParticleLifetime {
            // Reads the particle system's start lifetime.
            get { return particleSystem.startLifetime; }
        }

        public void Initialize() {
            gameObject.SetActive(false);

            // Initialize skips the particle setup when no particle system is assigned.
            if (particleSystem != null) {
                SetParticlesEnabled(false);
            }
        }

        public void SetParticlesEnabled(bool enabled) {
            particleSystem.SetEmissionEnabled(enabled);
        }

        /// <summary>
        /// Each call replaces any earlier callback, so only the latest BeginAnimation's callback
        /// can fire.
        /// </summary>
        public void BeginAnimation(bool shineAfter, UnityAction onComplete = null) {
            shineAfterAnimation = shineAfter;
            this.onComplete = onComplete;

            gameObject.SetActive(true);

            animator.SetTrigger("PopIn");
        }

        /// <summary>
        /// The flag is cleared before scheduling, so a second call completes without another shine.
        /// The shine path waits 0.25 s, shines and then completes.
        /// </summary>
        public void FinishedAnimating() {
            if (!shineAfterAnimation) {
                CallOnComplete();

                return;
            }

            shineAfterAnimation = false;

            this.Schedule(DELAY_BETWEEN_ANIM_AND_SHINE, () => {
                shineAnimator.ShineOnce(() => {
                    CallOnComplete();
                });
            });
        }

        /// <summary>
        /// Clearing the callback after invoking it keeps it from firing more than once per
        /// BeginAnimation.
        /// </summary>
        private void CallOnComplete() {
            onComplete.SafeInvoke();
            onComplete = null;
        }

        #endregion
    }
}
