/*
 * Fires PopIn, Select and Reset triggers on a respin button animator. FinishedAnimating runs the
 * stored pop-in callback, and FinishedMakingNonInteractive resets the button when Select asked for
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace View {
    public class PregamePowerUpRespinButtonAnimator : MonoBehaviour {
        [SerializeField] private Animator animator;
        private bool resetAfterAnimation;
        private UnityAction onFinishPopIn;

        public void PopIn(UnityAction onFinish) {
            onFinishPopIn = onFinish;
            animator.SetTrigger("PopIn");
        }

        public void Reset() {
            animator.SetTrigger("Reset");
        }

        public void Select(bool resetAnimation) {
            resetAfterAnimation = resetAnimation;
            animator.SetTrigger("Select");
        }

        /// <summary>
        /// Only acts after PopIn has stored a callback, and then clears the PopIn trigger so it
        /// cannot fire again.
        /// </summary>
        public void FinishedAnimating() {
            if (onFinishPopIn != null){
                onFinishPopIn();
                animator.ResetTrigger("PopIn");
            }
        }

        /// <summary>
        /// Only when the last Select passed true does this fire Reset and clear the pending Select
        /// trigger.
        /// </summary>
        public void FinishedMakingNonInteractive() {
            if (resetAfterAnimation) {
                Reset();
                animator.ResetTrigger("Select");
            }
        }
    }
}
