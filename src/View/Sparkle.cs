/*
 * Plays one sparkle by firing its animator's "Start" trigger.
 */
using UnityEngine;

namespace View
{
    public class Sparkle : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        public void Go()
        {
            animator.SetTrigger("Start");
        }
    }
}
