/*
 * Animation front for one stage card. It flips the card through LeanTweenHelper and starts the
 * lock and new-content icon animators. It keeps the Stage view from Initialize so that
 * UnlockAnimationEnded can call back into Stage.HideUnlockInfo, which makes Initialize a
 * precondition for that callback.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class StageAnimator : MonoBehaviour
    {
        [SerializeField]
        private StageLockIconAnimator lockIconAnimator;
        [SerializeField]
        private StageNewContentIconAnimator newContentIconAnimator;

        private Stage stageView;

        public void Initialize(Stage stage)
        {
            stageView = stage;
        }

        public void Reset()
        {
            LeanTweenHelper.SetUnFlipped(gameObject);
        }

        public void AnimateFlipOver(UnityAction onHalfFlipped)
        {
            // Flips toward the half-flipped pose over 0.6 seconds, handing onHalfFlipped to
            // LeanTweenHelper. Reset restores the unflipped pose.
            LeanTweenHelper.FlipOver(LeanTweenHelper.FlipOverType.ToHalfFlipped,
                                     gameObject, 0.6f,
                                     onHalfFlipped, true);
        }

        public void AnimateUnlock()
        {
            lockIconAnimator.BeginAnimation(this);
        }

        public void AnimateNewContentIcon()
        {
            newContentIconAnimator.BeginAnimation();
        }

        public void ResetNewContentIcon()
        {
            newContentIconAnimator.Reset();
        }

        public void UnlockAnimationEnded()
        {
            stageView.HideUnlockInfo();
        }
    }
}
