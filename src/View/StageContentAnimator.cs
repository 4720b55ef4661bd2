/*
 * Drives a stage's content Animator through triggers and reports completion through a stored
 * callback, optionally starting a second SubAnimator afterwards. BeginAnimation runs at most once
 * per ResetAnimation, because the waiting flag gates it. FinishedAnimating invokes the callback
 * and then starts SubAnimator. ResetAnimation rebinds both animators and rearms the gate.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace View
{
  public class StageContentAnimator : MonoBehaviour
  {
    [SerializeField] private Animator animator;
    private UnityAction onComplete;
    /// <summary>
    /// True until SetStage or BeginAnimation runs, and only ResetAnimation sets it back. While it
    /// is false, BeginAnimation returns without doing anything.
    /// </summary>
    private bool waiting = true;

    public Animator SubAnimator { get; set; }

    public void SetStage(string stageReference)
    {
      animator.SetTrigger(stageReference);
      waiting = false;
    }

    public void BeginAnimation(UnityAction onComplete = null)
    {
      if (!waiting)
        return;
      this.onComplete = onComplete;
      gameObject.SetActive(true);
      animator.SetTrigger("Start");
      waiting = false;
    }

    public void FinishedAnimating()
    {
      onComplete.SafeInvoke();
      if (SubAnimator)
      {
        SubAnimator.SetTrigger("Start");
      }
    }

    public void ResetAnimation()
    {
      animator.Rebind();
      waiting = true;
      if (SubAnimator)
      {
        SubAnimator.Rebind();
      }
    }

    public void OnDestroy()
    {
      Destroy(animator);
      animator = null;
    }
  }
}
