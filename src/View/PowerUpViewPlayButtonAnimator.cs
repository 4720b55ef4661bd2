/*
 * BeginAnimation enables the play button animator and sets Visible. FinishedShowing disables the
 * animator again, and FinishedHiding does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View {
    public class PowerUpViewPlayButtonAnimator : MonoBehaviour {
        [SerializeField] private Animator animator;

        public void BeginAnimation() {
            animator.enabled = true;
            animator.SetBool("Visible", true);
        }

        public void FinishedShowing() {
            animator.enabled = false;
        }

        public void FinishedHiding() {
        }
    }
}
