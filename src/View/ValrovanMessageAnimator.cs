/*
 * Plays a results message sequence through an Animator and tweens, and reports back to a results
 * parent through Continue. BeginAnimation stores the parent, hides the buttons when they are
 * assigned and fires the Start trigger; FinishedAnimating later hands control back to that stored
 * parent. HideCongratulationsAndPopInButtonsWithMessage instead runs a fixed queue of steps and
 * calls Continue on the parent passed to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Model;
using UnityEngine.Events;
using Utilities;
using View;

namespace View
{
    public class ValrovanMessageAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private GameObject buttons;
        [SerializeField]
        private RectTransform congratulatoryMessageContainer;
        [SerializeField]
        private RectTransform messageContainer;

        private IResultsAnimatorParent parent;

        private Queue<UnityAction> q;

        public void BeginAnimation(IResultsAnimatorParent parent)
        {
            this.parent = parent;

            if (buttons != null)
            {
                buttons.gameObject.SetActive(false);
            }

        	animator.SetTrigger("Start");
        }

        public void SlideInAnimation()
        {
            congratulatoryMessageContainer.gameObject.SetActive(false);
            buttons.gameObject.SetActive(true);
            animator.SetTrigger("SlideIn");
        }

        public void HideCongratulationsAndPopInButtonsWithMessage(IResultsAnimatorParent parent)
        {
            // The message starts at zero scale so the queued tween can grow it to full size.
            messageContainer.localScale = Vector3.zero;
            buttons.SetActive(true);

            // The steps are queued in order: shrink the congratulations, whoosh, grow the message,
            // whoosh, continue; Consume decides how they are spaced.
            q = new Queue<UnityAction>();
            q.Enqueue(() => { LeanTween.scale(congratulatoryMessageContainer.gameObject, Vector3.zero, 0.5f); });
            q.Enqueue(() => { DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("whooshSoundEffect", Vector3.zero); });
            q.Enqueue(() => { LeanTween.scale(messageContainer.gameObject, Vector3.one, 0.5f); });
            q.Enqueue(() => { DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("whooshSoundEffect", Vector3.zero); });
            q.Enqueue(() => { parent.Continue(); });
                
            q.Consume();
        }

        /// <summary>
        /// Uses the parent stored by BeginAnimation, so that call has to come first.
        /// </summary>
        public void FinishedAnimating()
        {
            parent.Continue();
        }

        public void Hide()
        {
            animator.SetTrigger("Hide");
        }
    }
}
