/*
 * Plays the impulse-purchase modal's enter and leave animations, blocking input from the trigger
 * until FinishedAnimating and sliding the top bar in or out alongside. Each direction stores its
 * own completion callback, and FinishedAnimating fires the one for the current direction and then
 * clears both.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class ImpulsePurchaseModalAnimator : MonoBehaviour
    {
        [SerializeField] private Animator animator;

        private TopBar topBar;
        private UnityAction onEntryComplete;
        private UnityAction onExitComplete;
        private bool entering;

        private float topBarSlideUpDuration;

        public void Initialize(View.TopBar topBar)
        {
            this.topBar = topBar;
        }

        public void AnimateEntry(UnityAction onComplete = null)
        {
            InputManager.Disable(GetType().Name);

            topBar.QueueShow();
            topBar.Animate();

            onEntryComplete = onComplete;
            entering = true;

            animator.SetTrigger("Enter");
        }

        public void AnimateExit(ImpulsePurchaseModal.PurchaseContext context, UnityAction onComplete = null)
        {
            InputManager.Disable(GetType().Name);

            onExitComplete = onComplete;

            // The top bar is hidden on exit except in the WinStreakSaver context.
            if (ShouldSlideUp(context))
            {
                topBar.QueueHide();
                topBar.Animate();
            }

            entering = false;
            animator.SetTrigger("Leave");
        }

        public void FinishedAnimating()
        {
            InputManager.Enable(GetType().Name);

            if (entering && onEntryComplete != null)
            {
                onEntryComplete();
            }
            else if (!entering && onExitComplete != null)
            {
                // The exit callback is delayed by topBarSlideUpDuration rather than called at
                // once.
                this.Schedule(topBarSlideUpDuration, onExitComplete);
            }

            // The flip is overwritten by the next AnimateEntry or AnimateExit, which set the flag
            // directly.
            entering = !entering;
            onEntryComplete = onExitComplete = null;
        }

        private bool ShouldSlideUp(ImpulsePurchaseModal.PurchaseContext context)
        {
            return context != ImpulsePurchaseModal.PurchaseContext.WinStreakSaver;
        }
    }
}
