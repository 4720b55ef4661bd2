/*
 * Drives the modal's Animator triggers: Show fires PopIn and calls its callback at once, while
 * Hide stores its callback until the Hide animation calls FinishedAnimating.
 */
using UnityEngine;
using UnityEngine.Events;

public class ModalContentAnimator : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    protected UnityAction WhenHidden { get; set; }

    protected Animator Animator { get { return animator; } }

    public float TotalTime()
    {
        return animator.TotalTime();
    }

    public virtual void Show(UnityAction whenShown = null)
    {
        animator.SetTrigger("PopIn");
        if (whenShown != null)
        {
            whenShown();
        }
    }

    public virtual void Hide(UnityAction whenHidden = null)
    {
        // A later Hide replaces any callback that has not yet run.
        WhenHidden = whenHidden;
        animator.SetTrigger("Hide");
    }

    //called when hide animation has completed
    public void FinishedAnimating()
    {
        if (WhenHidden != null)
        {
            WhenHidden();
        }
    }
}
