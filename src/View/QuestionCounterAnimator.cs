/*
 * Animates the question counter. ActivateAnimatorForNewRound enlarges it and shifts it up by
 * NewRoundOffsetVector, PopIn starts the animator's PopIn trigger and stores a callback,
 * FinishedAnimating turns the animator off and runs that callback, and MoveToClueBoard tweens the
 * counter back down by the same offset to normal scale. The offset is shared state: if
 * ActivateAnimatorForNewRound has not run it is zero, and MoveToClueBoard does not shift the
 * counter.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class QuestionCounterAnimator : MonoBehaviour
    {
        private const float POP_IN_SPEED = 1.85f;
        private const float MOVE_TO_CLUE_BOARD_TIME = 0.4f;
        private const float FADE_DURATION = 0.25f;
        private const float SCALE_IN_MAX_SCALE = 1.7f;

        private static readonly Vector3 NewRoundOffsetVector = new Vector3(0, 100, 0);
        private static readonly Vector3 EnlargedScale = new Vector3(3, 3, 1);

        [SerializeField] private Animator animator;
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private Canvas canvas;
        [SerializeField] private CanvasGroup canvasGroup;

        private UnityAction onPopInComplete;
        private Vector3 offsetVector;

        public void ActivateAnimatorForNewRound()
        {
            canvasGroup.alpha = 1.0f;
            gameObject.transform.localScale = Vector3.one;
            animator.enabled = true;
            rectTransform.localScale = EnlargedScale;
            offsetVector = NewRoundOffsetVector;
            this.rectTransform.localPosition += offsetVector;
        }

        public void FadeOut()
        {
            LeanTween.alphaCanvas(canvasGroup, 0.0f, FADE_DURATION);
        }

        public void FadeAndScaleIn()
        {
            // The counter starts at 1.7 times its size and shrinks to 1 while fading in, both over
            // FADE_DURATION.
            gameObject.transform.localScale = Vector3.one * SCALE_IN_MAX_SCALE;
            LeanTween.alphaCanvas(canvasGroup, 1.0f, FADE_DURATION);
            LeanTween.scale(gameObject, Vector3.one, FADE_DURATION).setEase(LeanTweenType.easeOutCubic);
        }

        public void PopIn(UnityAction onComplete = null)
        {
            animator.speed = POP_IN_SPEED;
            animator.SetTrigger("PopIn");
            // Only the latest callback is kept; each call replaces the previous one.
            this.onPopInComplete = onComplete;
        }   

        public void FinishedAnimating()
        {
            animator.enabled = false;

            if (onPopInComplete != null)
            {
                onPopInComplete();
            }
        }

        public void SetCanvasSortOrder(int orderToSetTo)
        {
            canvas.sortingOrder = orderToSetTo;
        }

        public void MoveToClueBoard(UnityAction onComplete = null)
        {
            // Undoes the upward shift from ActivateAnimatorForNewRound while scaling back to one.
            LeanTween.moveLocal(gameObject, rectTransform.localPosition - offsetVector, MOVE_TO_CLUE_BOARD_TIME).setEase(LeanTweenType.easeInOutExpo);
            LeanTween.scale(gameObject, Vector3.one, MOVE_TO_CLUE_BOARD_TIME).setEase(LeanTweenType.easeInOutExpo).setOnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
    }
}
