/*
 * Drives an info bubble through the Animator's "Visible" bool. Show activates the object and sets
 * the bool true. Hide sets it false unless the animator is missing or disabled. SetInactive
 * deactivates the object and runs the callback given to SetOnInactive, if one was set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class InfoBubbleAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        private UnityAction onInactive;

        /// <summary>
        /// The hash is computed once, so each SetBool avoids a string lookup.
        /// </summary>
        private int booleanId = Animator.StringToHash("Visible");

        public void Show()
        {
            gameObject.SetActive(true);
            animator.SetBool(booleanId, true);
        }

        public void Hide()
        {
            if (animator == null || !animator.enabled)
            {
                return;
            }
            animator.SetBool(booleanId, false);
        }

        private void SetInactive()
        {
            gameObject.SetActive(false);
            if (onInactive == null)
            {
                return;
            }
            onInactive();
        }
        
        public void SetOnInactive(UnityAction onInactive)
        {
            this.onInactive = onInactive;
        }
    }
}
