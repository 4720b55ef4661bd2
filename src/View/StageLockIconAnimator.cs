/*
 * Fires the lock icon's "Start" trigger and reports to the StageAnimator given to BeginAnimation
 * when FinishedAnimating is called. BeginAnimation must come first, because parent is only
 * assigned there.
 */
using UnityEngine;

namespace View
{
  public class StageLockIconAnimator : MonoBehaviour
  {
    [SerializeField] private Animator animator;
    private StageAnimator parent;

    public void Initialize()
    {
    }

    public void BeginAnimation(StageAnimator parent)
    {
      this.parent = parent;

      animator.SetTrigger("Start");
    }

    public void FinishedAnimating()
    {
      parent.UnlockAnimationEnded();
    }
  }
}
