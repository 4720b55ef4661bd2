/*
 * Wraps one answer's Animator triggers together with its shine and checkbox animators.
 * SelectAnswer combines all three, while the other methods each drive a single one.
 */
using UnityEngine;

namespace View {
    public class AnswerAnimator : MonoBehaviour {

        #region Static /////////////////////////////

        /// <summary>
        /// SetHidden waits this many seconds before setting the Animator's Hidden bool.
        /// </summary>
        private const float DELAY_BEFORE_HIDE = 0.7f;

        #endregion

        #region Inspector //////////////////////////

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private GenericShineAnimator shineAnimator;

        [SerializeField]
        private AnswerCheckboxAnimator checkboxAnimator;

        #endregion

        #region Methods ////////////////////////////

        public void Initialize() {
            checkboxAnimator.Initialize();
        }

        public void Show(float delay) {
            // Waits the given delay before firing the Show trigger.
            StartCoroutine(Gilbert.Wait(delay, () => animator.SetTrigger("Show")));
        }

        public void SetHidden(bool hidden) {
            StartCoroutine(Gilbert.Wait(DELAY_BEFORE_HIDE, () => animator.SetBool("Hidden", hidden)));
        }

        /// <summary>
        /// An automatic reveal pops in the checkbox with no shine afterwards.
        /// </summary>
        public void AutomaticAnswerReveal() {
            checkboxAnimator.BeginAnimation(false);
        }

        /// <summary>
        /// For a correct answer, the answer shines at once and the checkbox also shines after its
        /// pop-in. A wrong answer only plays Select and pops in the checkbox.
        /// </summary>
        public void SelectAnswer(bool correct) {
            if (correct) {
                shineAnimator.ShineOnce();
            }

            animator.SetTrigger("Select");

            checkboxAnimator.BeginAnimation(correct);
        }

        #endregion
    }
}
