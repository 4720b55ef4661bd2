/*
 * Plays the event room's entrance animation in place of the base animator's. Initialize records
 * the content's scale and the overlay's alpha, and it must run before Show, because the scale-up
 * tweens back to those values. Show disables the Animator, shows the content opaque at its initial
 * position and scale with a clear overlay, then chains a half flip followed by a scale-up with an
 * overlay fade. Hide turns the Animator back on and defers to the base hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EventRoomModalContentAnimator : ModalContentAnimator
{
    /// <summary>
    /// The flip-in uses half of this value, so the flip takes 0.6 seconds and the 0.5-second
    /// scale-up follows, about 1.1 seconds in total.
    /// </summary>
    public const float FLIP_OVER_TIME = 1.2f;

    public const float SCALE_UP_TIME = .5f;

    [SerializeField]
    private Image modalOverlay;

    [SerializeField]
    private GameObject modalContent;

    [SerializeField]
    private CanvasGroup modalContentCanvasGroup;

    [SerializeField]
    private Vector3 contentInitialScale;

    [SerializeField]
    private Vector3 contentInitialPosition;

    private Vector3 contentOriginalScale;
    private float overlayOriginalAlpha;

    public void Initialize()
    {
        contentOriginalScale = modalContent.transform.localScale;
        overlayOriginalAlpha = modalOverlay.color.a;
    }

    public override void Show(UnityAction whenShown = null)
    {   
        // The Animator stays off while the tweens move the content, and Hide turns it back on.
        Animator.enabled = false;

        PrepareForFlipIn();
        AnimateFlipInAndScaleUp(whenShown);
    }

    public override void Hide(UnityAction whenHidden = null)
    {
        Animator.enabled = true;

        base.Hide(whenHidden);
    }

    /// <summary>
    /// Sets the modal content and overlay to the appropriate values for when the flip in animation starts. The content canvas group needs to have an alpha of 1 since we do not use fading on this modal.
    /// </summary>
    private void PrepareForFlipIn()
    {
        modalContentCanvasGroup.alpha = 1;

        modalOverlay.SetAlpha(0);

        modalContent.transform.localPosition = contentInitialPosition;
        modalContent.transform.localScale = contentInitialScale;
    }

    private void AnimateFlipInAndScaleUp(UnityAction onComplete)
    {
        // Each step's completion callback dequeues and runs the next step, so the order is flip,
        // then scale up, then onComplete.
        var animQueue = new Queue<UnityAction>();

            animQueue.Enqueue(() =>
            {
                AnimateFlipIn(() =>
                {
                    animQueue.Dequeue()();
                });
            });

            animQueue.Enqueue(() =>
            {
                AnimateScaleUp(() =>
                {
                    animQueue.Dequeue()();
                });
            });

            animQueue.Enqueue(() =>
            {
                // SafeInvoke lets Show be called with the default null callback.
                onComplete.SafeInvoke();
            });

        animQueue.Consume();
    }

    private void AnimateFlipIn(UnityAction onComplete)
    {
        LeanTweenHelper.FlipOver(LeanTweenHelper.FlipOverType.FromHalfFlipped, modalContent.gameObject, FLIP_OVER_TIME * .5f, onComplete);
    }

    private void AnimateScaleUp(UnityAction onComplete)
    {
        // The overlay fades back to the alpha captured in Initialize while the content scales up
        // over the same 0.5 seconds.
        LeanTweenHelper.ImageAlpha(modalOverlay, overlayOriginalAlpha, SCALE_UP_TIME);
        LeanTween.scale(modalContent.gameObject, contentOriginalScale, SCALE_UP_TIME).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            onComplete();
        });
    }
}
