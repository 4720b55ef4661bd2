/*
 * Plays a configured animator trigger, now or after a delay, and reports the current state's clip
 * length. FinishedAnimating calls the onComplete stored by the latest Play.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class SimpleAnimator : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private string trigger;

        private UnityAction onComplete;

        public float TotalTime
        {
            get { return animator.GetCurrentAnimatorStateInfo(0).length; }
        }

        public void Disable()
        {
            animator.enabled = false;
        }

        public void Enable()
        {
            animator.enabled = true;
        }

        public void FinishedAnimating()
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void FinishedShowing()
        {
        }

        public float Play (float delay = 0f, UnityAction onComplete = null)
        {
            // An inactive object does nothing and returns 0, and onComplete is never stored or
            // called.
            if (!gameObject.activeInHierarchy)
            {
                return 0f;
            }

            // A new Play replaces any callback from an earlier Play.
            this.onComplete = onComplete;

            Enable();

            // An empty or null trigger falls back to "Start".
            var theTrigger = string.IsNullOrEmpty(trigger) ? "Start" : trigger;
            
            // A near-zero delay triggers at once; any other delay waits in a coroutine through
            // Gilbert.Wait.
            if (Mathf.Approximately(delay, 0f))
            {
                animator.SetTrigger(theTrigger);
            }
            else
            {
                StartCoroutine(Gilbert.Wait(delay, () => animator.SetTrigger(theTrigger)));
            }

            return TotalTime;
        }
    }
}
