/*
 * Fires pop-in-and-rotate or hide triggers and toggles the object's active state; both calls do
 * nothing while the Animator component is disabled.
 */
using UnityEngine;
using View;

namespace View {
  public class CategoryDailyDoubleAnimator : MonoBehaviour {
    [SerializeField]
    private Animator animator;

    public void Show () {
      if(!animator.enabled) {
        return;
      }

      gameObject.SetActive(true);
      animator.SetTrigger("PopInAndRotate");
    }

    public void Hide () {
      if(!animator.enabled) {
        return;
      }

      gameObject.SetActive(false);
      animator.SetTrigger("Hide");
    }
  }
}
