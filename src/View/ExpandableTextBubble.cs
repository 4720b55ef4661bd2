/*
 * Shows a dismissible text bubble that hides after a set delay, on its close button, or as soon as
 * an optional parent scroll view moves. Initialize records the scroll position, lifts the bubble's
 * canvas above others with override sorting and starts the timed hide, while Update compares the
 * scroll position each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;
using UnityEngine.Events;
using DarkTonic.MasterAudio;

namespace View
{
    public class ExpandableTextBubble : MonoBehaviour
    {
        [SerializeField]
        private Text text;
        [SerializeField]
        private JButton closeButton;
        [SerializeField]
        private InfoBubbleAnimator infoBubbleAnimator;
        [SerializeField]
        private float secondsToHideAfter;
        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private Transform bubble;

        private ScrollRect parentScrollRect;
        
        private float parentScrollRectOriginalPosition;

        public void Initialize(string text, ScrollRect parentScrollRect = null)
		{
            // Without a scroll view Update returns at once, so only the timer and the close button
            // hide the bubble.
            if (parentScrollRect != null)
            {
                this.parentScrollRect = parentScrollRect;
                this.parentScrollRectOriginalPosition = parentScrollRect.verticalNormalizedPosition;
            }

            this.canvas.overrideSorting = true;
            this.text.text = text;

            this.infoBubbleAnimator.Show();
            // Stopping all coroutines when the animator goes inactive cancels the pending timed
            // hide if the bubble closes earlier.
            this.infoBubbleAnimator.SetOnInactive(this.StopAllCoroutines);
            this.closeButton.SetAction(this.infoBubbleAnimator.Hide);

            StartCoroutine(Gilbert.Wait(secondsToHideAfter, this.infoBubbleAnimator.Hide));
        }

        /// <summary>
        /// Mirrors the bubble horizontally and negates each direct child's x scale too, so children
        /// keep their on-screen orientation: bubble -1 times child -1 gives 1.
        /// </summary>
        public void Flip()
        {
            this.bubble.localScale = new Vector3(-this.bubble.localScale.x, this.bubble.localScale.y, this.bubble.localScale.z);

            foreach (Transform child in this.bubble)
            {
                child.localScale = new Vector3(-child.localScale.x, child.localScale.y, child.localScale.z);
            }
        }

        private void Update()
        {
            if(this.parentScrollRect == null) { return; }
            // Any change at all hides the bubble and drops override sorting; the check repeats
            // each frame while the position differs.
            if (this.parentScrollRect.verticalNormalizedPosition != this.parentScrollRectOriginalPosition)
            {
                this.canvas.overrideSorting = false;
                this.infoBubbleAnimator.Hide();
            }

        }
	}
}
