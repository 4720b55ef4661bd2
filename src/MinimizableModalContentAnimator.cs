/*
 * Shows and hides modal content with the base animator until Initialize has recorded the content's
 * starting position. After that, it shrinks the content into a target point and grows it back out.
 * Initialize stores the original position and overlay alpha only the first time, so later calls
 * change only the target. The minimize path disables the Animator so the tweens can drive the
 * content directly, and Reset re-enables it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MinimizableModalContentAnimator : ModalContentAnimator
{
    [SerializeField] private Image modalOverlay;
    [SerializeField] private RectTransform modalContent;

    private const float MINIMIZE_ANIMATION_TIME = .4f;

    private Vector2 transformToMinimizeTo;
    private Vector2? contentOriginalPosition;
    private float overlayOriginalAlpha;

    public void Initialize(RectTransform transformToMinimizeTo = null)
    {
        if (contentOriginalPosition == null)
        {
            contentOriginalPosition = new Vector2(modalContent.position.x, modalContent.position.y);
            overlayOriginalAlpha = modalOverlay.color.a;
        }
        // With no target transform, the content shrinks in place at its own original position.
        this.transformToMinimizeTo = transformToMinimizeTo ? new Vector2(transformToMinimizeTo.position.x, transformToMinimizeTo.position.y) : contentOriginalPosition.Value;
    }

    public void Reset()
    {
        Animator.enabled = true;
    }

    public override void Show(UnityAction whenShown = null)
    {
        if (contentOriginalPosition == null)
        {
            Animator.enabled = true;
            base.Show(whenShown);
            return;
        }

        // Show starts from the minimized state, scaled to zero at the target with a transparent
        // overlay, and plays the tween in reverse to restore it.
        modalContent.localScale = Vector3.zero;
        modalContent.position = new Vector3(transformToMinimizeTo.x, transformToMinimizeTo.y, modalContent.position.z);
        modalOverlay.SetAlpha(0f);
        AnimateMinimize(true, delegate ()
        {
            whenShown.SafeInvoke();
        });
    }

    public override void Hide(UnityAction whenHidden = null)
    {
        if (contentOriginalPosition == null)
        {
            base.Hide(whenHidden);
            return;
        }

        AnimateMinimize(false, delegate ()
        {
            whenHidden.SafeInvoke();
        });
    }

    private void AnimateMinimize(bool reverse, UnityAction onComplete)
    {
        Animator.enabled = false;

        LeanTweenType easeType = reverse ? LeanTweenType.easeOutSine : LeanTweenType.easeInSine;
        CanvasGroup modalContentCanvasGroup = modalContent.GetComponent<CanvasGroup>();

        // Four tweens of equal length run together: scale, overlay alpha, canvas group alpha and
        // position. Only the move tween carries the completion callback, and the content needs a
        // CanvasGroup for the alpha tween.
        LeanTween.scale(modalContent, reverse ? Vector3.one : Vector3.zero, MINIMIZE_ANIMATION_TIME).setEase(easeType);
        LeanTweenHelper.ImageAlpha(modalOverlay, reverse ? overlayOriginalAlpha : 0f, MINIMIZE_ANIMATION_TIME).setEase(easeType);
        LeanTween.value(modalContent.gameObject, (float val) => { modalContentCanvasGroup.alpha = val; }, (reverse ? 0f : 1f), (reverse ? 1f : 0f), MINIMIZE_ANIMATION_TIME).setEase(easeType);
        LeanTween.move(modalContent.gameObject, reverse ? contentOriginalPosition.Value : transformToMinimizeTo, MINIMIZE_ANIMATION_TIME).setOnComplete(() => 
        {
            onComplete();
        }).setEase(easeType);
    }
}
