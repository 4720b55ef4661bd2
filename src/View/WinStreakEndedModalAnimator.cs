/*
 * Plays the defeat animation for a WinStreakEndedModal. AnimateDefeat stores the modal, and
 * WinStreakAnimationFinished, which must come after it, invokes that modal's CloseAction.
 */
using UnityEngine;
using Utilities;

namespace View
{
    public class WinStreakEndedModalAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private CanvasGroup canvasGroup;

        WinStreakEndedModal parent;

        public void AnimateDefeat(WinStreakEndedModal view)
        {
            parent = view;
            canvasGroup.alpha = 1f;
            animator.SetTrigger("Defeat");
        }

        public void WinStreakAnimationFinished()
        {
            parent.CloseAction.Invoke();
        }
    }
}
