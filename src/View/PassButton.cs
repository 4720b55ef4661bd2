/*
 * Wraps a button and a simple animator so the pass button can be shown, hidden and wired to a
 * click action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace View
{
    public class PassButton : MonoBehaviour
    {
        [SerializeField]
        private SimpleAnimator animator;

        [SerializeField]
        private JButton button;

        public bool Interactable
        {
            get { return button.Interactable; }
            set { button.Interactable = value; }
        }

        public void SetAction(UnityAction action)
        {
            button.SetAction(action);
        }

        public void Enable()
        {
            gameObject.SetActive(true);
            // Plays the animator from time 0 and passes the animator's own Disable as the
            // completion callback.
            animator.Play(0f, animator.Disable);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
