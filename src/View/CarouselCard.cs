/*
 * Base for a carousel card that tracks which of five positions it is in and animates between them.
 * Carousel calls TransitionUp or TransitionDown, which compute the new state with CardStateHelper
 * from the card's own index and the middle index, or SetState to jump straight to a state.
 * AnimateState then dispatches on the current state to an empty virtual hook for subclasses to
 * override. It picks a SetAs hook with the move direction when animating, or a When hook for an
 * immediate change. The tween helpers give subclasses eased position, alpha and scale animations
 * that drive the Animating flag.
 */
using UnityEngine;
using Utilities;
using UnityEngine.Events;

namespace View
{
    public class CarouselCard : Panel
    {
        /// <summary>
        /// None is used for direct SetState jumps; Up and Down name the carousel move that caused
        /// the change.
        /// </summary>
        public enum CarouselDirection
        {
            None,
            Up,
            Down
        }

        [SerializeField]
        private CardState currentState;

        [SerializeField]
        private RectTransform rectTransform;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private CanvasGroup front;

        /// <summary>
        /// The card's place in the carousel, compared with the middle index by CardStateHelper;
        /// Carousel rewrites it through SetIndex after a card is removed.
        /// </summary>
        private int index;

        /// <summary>
        /// Set by the tween helpers below when a tween starts, and cleared when it completes.
        /// </summary>
        public bool Animating { get; private set; }

        /// <summary>
        /// Reset to OffscreenAbove by Initialize and SetState, and set to the old state before each
        /// move.
        /// </summary>
        protected CardState PreviousState { get; set; }

        protected CardState CurrentState
        {
            get { return currentState; }
            set { currentState = value; }
        }

        protected Vector3 Scale
        {
            set { rectTransform.localScale = value; }
        }

        protected float VerticalPosition
        {
            set { rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, value); }
        }

        /// <summary>
        /// Returns the front group, which is the group AnimateAlpha fades.
        /// </summary>
        protected CanvasGroup CanvasGroup
        {
            get { return front; }
        }

        /// <summary>
        /// Created in Initialize, so subclasses cannot use it before that call.
        /// </summary>
        protected TweenCollection Cancellable { get; set; }

        /// <summary>
        /// Sets the starting state without running any hook; nothing moves until a transition or
        /// SetState call.
        /// </summary>
        public void Initialize(int index, CardState state)
        {
            this.index = index;
            CurrentState = state;
            Cancellable = new TweenCollection();
            PreviousState = CardState.OffscreenAbove;
        }

        public void SetIndex(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// Carousel calls this on every card before incrementing its middle index, so
        /// currentMiddleIndex is the value from before the move.
        /// </summary>
        public void TransitionUp(int currentMiddleIndex)
        {
            PreviousState = CurrentState;
            CurrentState = Utilities.CardStateHelper.MoveStateDown(CurrentState, index, currentMiddleIndex);
            AnimateState(CarouselDirection.Up);
        }

        /// <summary>
        /// Counterpart used by Carousel.TransitionDown, which also passes the middle index from
        /// before its decrement.
        /// </summary>
        public void TransitionDown(int currentMiddleIndex)
        {
            PreviousState = CurrentState;
            CurrentState = Utilities.CardStateHelper.MoveStateUp(CurrentState, index, currentMiddleIndex);
            AnimateState(CarouselDirection.Down);
        }

        /// <summary>
        /// animate defaults to false here, unlike in AnimateState, so a plain SetState call runs
        /// the When hook and skips the tween.
        /// </summary>
        public void SetState(CardState state, bool animate = false)
        {
            CurrentState = state;
            PreviousState = CardState.OffscreenAbove;
            AnimateState(CarouselDirection.None, animate);
        }

        protected virtual void SetAsOffscreenAbove(CarouselDirection direction) { }
        protected virtual void SetAsOffscreenBelow(CarouselDirection direction) { }
        protected virtual void SetAsAbove(CarouselDirection direction) { }
        protected virtual void SetAsMiddle(CarouselDirection direction) { }
        protected virtual void SetAsBelow(CarouselDirection direction) { }

        protected virtual void WhenOffscreenAbove() { }
        protected virtual void WhenOffscreenBelow() { }
        protected virtual void WhenAbove() { }
        protected virtual void WhenMiddle() { }
        protected virtual void WhenBelow() { }

        /// <summary>
        /// Tweens only the vertical position: the start is the current anchored position and the
        /// end keeps its x, eased with easeOutCubic. The callback runs before Animating is cleared,
        /// so it still sees true.
        /// </summary>
        protected LTDescr AnimatePosition(float position, float duration, UnityAction onComplete = null)
        {
            var inSeconds = duration;
            return LeanTween.value(gameObject, delegate (Vector2 val)
            {
                rectTransform.anchoredPosition = val;
            }, rectTransform.anchoredPosition, new Vector2(rectTransform.anchoredPosition.x, position), inSeconds).
                setOnStart(delegate ()
                {
                    Animating = true;
                }).setEase(LeanTweenType.easeOutCubic).
                setOnComplete(delegate ()
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    Animating = false;
                });
        }

        /// <summary>
        /// Fades the front canvas group from its current alpha; the returned descriptor lets
        /// callers chain or cancel the tween.
        /// </summary>
        protected LTDescr AnimateAlpha(float destination, float duration, UnityAction onComplete = null)
        {
            var inSeconds = duration;
            return LeanTween.value(gameObject, delegate (float val)
            {
                CanvasGroup.alpha = val;
            }, CanvasGroup.alpha, destination, inSeconds).
                setOnStart(delegate ()
                {
                    Animating = true;
                }).setEase(LeanTweenType.easeOutCubic).
                setOnComplete(delegate ()
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    Animating = false;
                });
        }

        /// <summary>
        /// Scales from the current local scale to the target, with the same start and completion
        /// handling as the other helpers.
        /// </summary>
        protected LTDescr AnimateScale(Vector3 scaleVector, float duration, UnityAction onComplete = null)
        {
            var inSeconds = duration;
            return LeanTween.value(gameObject, delegate (Vector3 val)
            {
                rectTransform.localScale = val;
            }, rectTransform.localScale, scaleVector, inSeconds).
                setOnStart(delegate ()
                {
                    Animating = true;
                }).setEase(LeanTweenType.easeOutCubic).
                setOnComplete(delegate ()
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    Animating = false;
                });
        }

        /// <summary>
        /// For each of the five states, animate chooses between the SetAs hook, which receives the
        /// direction, and the When hook; a state outside these cases runs no hook.
        /// </summary>
        protected void AnimateState(CarouselDirection direction, bool animate = true)
        {
            switch (CurrentState)
            {
                case CardState.OffscreenAbove:
                    if (animate)
                        SetAsOffscreenAbove(direction);
                    else
                        WhenOffscreenAbove();

                    break;
                case CardState.Above:
                    if (animate)
                        SetAsAbove(direction);
                    else
                        WhenAbove();

                    break;
                case CardState.Middle:
                    if (animate)
                        SetAsMiddle(direction);
                    else
                        WhenMiddle();

                    break;
                case CardState.Below:
                    if (animate)
                        SetAsBelow(direction);
                    else
                        WhenBelow();

                    break;
                case CardState.OffscreenBelow:
                    if (animate)
                        SetAsOffscreenBelow(direction);
                    else
                        WhenOffscreenBelow();

                    break;
            }
        }
    }
}
