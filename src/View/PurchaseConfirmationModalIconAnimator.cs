/*
 * Plays pop-in and reset triggers on an icon's Animator, doing nothing while the icon's own object
 * is inactive.
 */
using UnityEngine;

namespace View {
  public class PurchaseConfirmationModalIconAnimator : MonoBehaviour {

    [SerializeField] Animator animator;	

    public void PopIn(float delay = 0.0f) {
      if (!gameObject.activeSelf) { return; }
      // The trigger fires after delay seconds through Schedule, so PopIn returns immediately.
      this.Schedule(delay, () => {
        animator.SetTrigger("PopIn");
      });
    }

    public void Reset() {
      if (!gameObject.activeSelf) { return; }
      animator.SetTrigger("Reset");
    }

    public void FinishedAnimating() {}
  }
}
