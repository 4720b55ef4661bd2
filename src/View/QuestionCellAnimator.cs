/*
 * Animates a question cell from its spot on the board into the question screen and back out to the
 * score. Initialize copies the board cell's transform, sprite, cost, subject, collectible and
 * daily-double state, and sets two flags, eventStage and questionHasCollectible, which decide
 * which parts animate later. A normal question uses GoToCenter, which at its end plays the
 * collectible and event-point animators and then calls GoToTargetLocation; a daily double uses
 * GoToDailyDouble. AnimateScore then sends the points to a player, and ReturnToOriginalPosition
 * moves the cell back to its board rect. Positions of the cost, collectible and event points are
 * saved on the first Initialize and restored on later ones, since the scoring tweens move them
 * away.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class QuestionCellAnimator : MonoBehaviour
    {
        private const float DAILYDOUBLE_DELAY = 0.3f;
        [SerializeField] private float timeToHitTarget;
        [SerializeField] private float timeToAnimateScore;
        [SerializeField] private RectTransform cellRectTransform;
        [SerializeField] private Image cellSprite;
        [SerializeField] private Image collectible;
        [SerializeField] private Image subject;
        [SerializeField] private Text cost;
        [SerializeField] private GameObject dailyDoubleBackgroundAnimation;
        [SerializeField] private RectTransform targetLocation;
        [SerializeField] private SimpleAnimator collectibleAnimator;
        [SerializeField] private CategoryDailyDoubleAnimator dailyDouble;
        [SerializeField] private CanvasGroup eventPoints;
        [SerializeField] private SimpleAnimator eventPointsAnimator;
        [SerializeField] private QuestionEventPoints questionEventPoints;

        private RectTransform originalCellTransform;
        private Vector3? originalCostPosition;
        private Vector3? originalCollectiblePosition;
        private Vector3? originalEventPointsPosition;
        private bool eventStage;
        private bool questionHasCollectible;

        public float TimeToHitTarget
        {
            get { return timeToHitTarget; }
        }

        public float TotalTime
        {
            get
            {
                // Each optional part counts only when this question has it.
                var collectibleTime = questionHasCollectible ? collectibleAnimator.TotalTime : 0;
                var eventPointsTime = eventStage ? eventPointsAnimator.TotalTime : 0;
                // Two flight legs plus the longer of the two optional animators. For example, with
                // timeToHitTarget 0.5, a collectible of 1.2 and event points of 0.8, the total is
                // 0.5 * 2 + 1.2 = 2.2.
                return TimeToHitTarget * 2f + Mathf.Max(collectibleTime, eventPointsTime);
            }
        }

        /// <summary>
        /// InitializeCell runs first so the cell is placed before the other parts are set up; the
        /// event-point and collectible flags set here are read by every later animation method.
        /// </summary>
        public void Initialize(CategoryQuestionTransitionerData data)
        {
            InitializeCell(data);
            InitializeEventPoints(data);
            InitializeCost(data);
            InitializeSubject(data);
            InitializeDailyDouble(data);
            InitializeCollectible(data);
        }

        public void UpdateAmount(int amount)
        {
            cost.text = amount.ToString();
        }

        /// <summary>
        /// A call with no arguments picks this overload over GoToCenter(bool), because C# prefers
        /// the candidate that needs no default arguments.
        /// </summary>
        public float GoToCenter()
        {
            // Transforming a zero direction always gives zero, so the target is the zero vector.
            var targetPosition = cellRectTransform.InverseTransformDirection(Vector3.zero);

            LeanTween.move(cellRectTransform, targetPosition, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo)
                .setOnComplete(() =>
                {
                    var eventPointsDelay = ReadyEventPointsAnimator();
                    var collectibleDelay = ReadyCollectibleAnimator();

                    // The flight to the target waits for the longer of the two animators; a
                    // missing part reports 0, so it never extends the wait.
                    GoToTargetLocation(Math.Max(eventPointsDelay, collectibleDelay));
                });

            // Only the first leg's duration is returned, not the delayed flight that follows.
            return timeToHitTarget;
        }

        public void GoToTargetLocation(float delay = 0f)
        {
            // The target is the center of targetLocation, converted into the cell's local space.
            var targetPosition = Gilbert.ConvertCenterOfRectToLocalPoint(targetLocation, cellRectTransform);

            // Move, fade, shrink to zero and subject fade share one duration and ease, and the
            // delay is set on the whole group after every tween has been added.
            var tweens = new TweenCollection();
            tweens.Add(LeanTween.move(cellRectTransform, targetPosition, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo));
            tweens.Add(LeanTween.alpha(cellSprite.rectTransform, 0f, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo));
            tweens.Add(LeanTween.scale(cellRectTransform, Vector3.zero, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo));
            tweens.Add(LeanTween.alpha(subject.rectTransform, 0f, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo));

            tweens.SetDelay(delay);
        }

        public float GoToDailyDouble()
        {
            // The offset is transformed as a direction into the cell's local space, so rotation
            // and scale apply but position does not.
            var targetPosition = cellRectTransform.InverseTransformDirection(new Vector3(0f, -105f, 0f));

            LeanTween.move(cellRectTransform, targetPosition, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo)
                .setOnComplete(() =>
                {
                    if (eventStage)
                    {
                        eventPoints.gameObject.SetActive(true);
                        eventPointsAnimator.Play();
                    }

                    var tweens = new TweenCollection();
                    tweens.Add(LeanTween.alpha(cellSprite.rectTransform, 1f, timeToHitTarget)
                        .setEase(LeanTweenType.easeOutExpo)
                        .setOnComplete(() =>
                        {
                            ReadyCollectibleAnimator();
                            // Once the fade ends the cell snaps straight to the target's local
                            // position, with no further tween.
                            cellRectTransform.localPosition = targetLocation.localPosition;
                        }));
                    // The sprite fade-in starts timeToHitTarget + DAILYDOUBLE_DELAY after the move
                    // ends; with timeToHitTarget 0.5 that is 0.8 seconds.
                    tweens.SetDelay(timeToHitTarget + DAILYDOUBLE_DELAY);
                });

            return timeToHitTarget;
        }

        /// <summary>
        /// Reached only with an explicit argument. It restores the cell from its shrunk, faded
        /// state at full scale and alpha, hides the daily-double visuals and stops the optional
        /// animators with their parts left fully visible.
        /// </summary>
        public float GoToCenter(bool showCost = true)
        {
            dailyDouble.Hide();
            dailyDoubleBackgroundAnimation.SetActive(false);

            cost.SetAlpha(showCost ? 1 : 0);
            subject.SetAlpha(0);
            if (questionHasCollectible)
            {
                collectible.SetAlpha(1);
            }

            var targetPosition = cellRectTransform.InverseTransformDirection(Vector3.zero);

            LeanTween.move(cellRectTransform, targetPosition, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo);
            LeanTween.alpha(cellSprite.rectTransform, 1f, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo);
            LeanTween.scale(cellRectTransform, Vector3.one, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo);

            if (questionHasCollectible)
            {
                collectibleAnimator.Disable();
                collectible.SetAlpha(1.0f);
            }

            if (eventStage)
            {
                eventPointsAnimator.Disable();
                eventPoints.alpha = 1.0f;
            }

            return timeToHitTarget;
        }

        public float AnimateScore(Game.Logic.AnswerState answerState, RectTransform playerRect, UnityAction animatePlayers, UnityAction flashUserPlayer, LeanTweenType easeType = LeanTweenType.linear)
        {
            var playerPosition = playerRect.transform.position;
            switch (answerState)
            {
                case Game.Logic.AnswerState.Correct:
                    var animateAfterCollectible = true;

                    // Event points and the collectible each fly to the player with the same
                    // callbacks. animatePlayers runs directly only when neither is present.
                    if (eventStage)
                    {
                        animateAfterCollectible = false;
                        LeanTweenHelper.TweenToPositionAndPopOut(new ImageOrCanvasGroup(eventPoints), playerPosition, easeType, timeToAnimateScore, flashUserPlayer, animatePlayers);
                    }

                    if (questionHasCollectible)
                    {
                        animateAfterCollectible = false;
                        LeanTweenHelper.TweenToPositionAndPopOut(new ImageOrCanvasGroup(collectible), playerPosition, easeType, timeToAnimateScore, flashUserPlayer, animatePlayers);
                    }

                    if (animateAfterCollectible)
                    {
                        animatePlayers();
                    }

                    // The cost moves to the player in every correct case, alongside any
                    // collectible or event points.
                    LeanTween.move(cost.gameObject, playerPosition, timeToAnimateScore);
                    break;
                case Game.Logic.AnswerState.Wrong:
                    // A wrong answer shows the cost with a leading dash, and the player animation
                    // waits for the cost move to finish.
                    cost.text = TextFormatter.LeadingDash(cost.text);
                    LeanTween.move(cost.gameObject, playerPosition, timeToAnimateScore).setOnComplete(() =>
                    {
                        animatePlayers();
                    });
                    break;
                // Any other state animates the players at once, and the cost stays where it is.
                default:
                    animatePlayers();
                    break;
            }

            // In every case the cost text fades out and the cell is tinted with the selected color
            // over the score duration.
            LeanTween.alphaText(cost.rectTransform, 0f, timeToAnimateScore);
            LeanTweenHelper.ImageColor(cellSprite, CategoryQuestion.SelectedColor, timeToAnimateScore);

            return timeToAnimateScore;
        }

        public float ReturnToOriginalPosition(float delay, UnityAction onStart, UnityAction onComplete)
        {
            // Goes back to the center of the board rect stored by InitializeCell; onStart fires
            // once the delay has elapsed.
            var targetPosition = Gilbert.ConvertCenterOfRectToLocalPoint(originalCellTransform, cellRectTransform);
            LeanTween.move(cellRectTransform, targetPosition, timeToHitTarget)
                .setEase(LeanTweenType.easeOutExpo)
                .setDelay(delay)
                .setOnStart(() => onStart.SafeInvoke())
                .setOnComplete(() => onComplete.SafeInvoke());
            return timeToHitTarget;
        }

        public void ResetColour()
        {
            cellSprite.color = Color.white;
        }

        private void InitializeCell(CategoryQuestionTransitionerData data)
        {
            originalCellTransform = data.QuestionTransform;
            // Scale and position are reset before the conversion, so every call starts from the
            // same state whatever the last transition left.
            this.cellRectTransform.localScale = Vector3.one;
            this.cellRectTransform.localPosition = Vector3.zero;
            this.cellRectTransform.localPosition = Gilbert.ConvertCenterOfRectToLocalPoint(data.QuestionTransform, this.cellRectTransform);
            cellSprite.sprite = data.QuestionCellSprite;
            cellSprite.SetAlpha(1.0f);
        }

        private void InitializeEventPoints(CategoryQuestionTransitionerData data)
        {
            eventStage = data.Stage.IsEventStage;

            // On non-event stages the event points object is left untouched and never animated.
            if (!eventStage)
            {
                return;
            }

            questionEventPoints.Initialize(data.Theme);

            eventPoints.gameObject.SetActive(false);
            eventPoints.alpha = 1.0f;
            // The first call stores the anchored position, and later calls put the event points
            // back there after AnimateScore has moved them.
            if (!originalEventPointsPosition.HasValue)
            {
                originalEventPointsPosition = eventPoints.transform.GetComponent<RectTransform>().anchoredPosition;
            }
            else
            {
                eventPoints.transform.GetComponent<RectTransform>().anchoredPosition = (Vector2) originalEventPointsPosition;
            }
            eventPoints.alpha = data.DailyDouble ? 0 : 1;
        }

        private void InitializeCost(CategoryQuestionTransitionerData data)
        {
            cost.text = data.Amount.ToString();
            // Only the first call places the cost at the subject transform; every later question
            // reuses that stored anchored position, so the first placement holds for all of them.
            if (!originalCostPosition.HasValue)
            {
                cost.rectTransform.localPosition = data.SubjectTransform.position;
                originalCostPosition = cost.rectTransform.anchoredPosition;
            }
            else
            {
                cost.rectTransform.anchoredPosition = (Vector2)originalCostPosition;
            }
            cost.SetAlpha(data.DailyDouble ? 0 : 1);
        }

        private void InitializeSubject(CategoryQuestionTransitionerData data)
        {
            subject.rectTransform.localPosition = data.SubjectTransform.position;

            // Without image properties the previous sprite and material stay, but the subject is
            // hidden by the alpha below.
            if (data.SubjectImgProperties != null)
            {
                subject.sprite = data.SubjectImgProperties.Sprite;
                subject.material = data.SubjectImgProperties.Material;
            }

            subject.SetAlpha(data.DailyDouble || data.SubjectImgProperties == null ? 0 : 1);
        }

        private void InitializeCollectible(CategoryQuestionTransitionerData data)
        {
            questionHasCollectible = data.CollectibleSprite != null;

            // The collectible starts inactive either way, and ReadyCollectibleAnimator activates
            // it when its animation is due.
            if (!questionHasCollectible)
            {
                collectible.gameObject.SetActive(false);
                return;
            }

            collectible.sprite = data.CollectibleSprite;

            collectible.gameObject.SetActive(false);
            collectible.SetAlpha(1);

            if (!originalCollectiblePosition.HasValue)
            {
                originalCollectiblePosition = collectible.rectTransform.anchoredPosition;
            }
            else
            {
                collectible.rectTransform.anchoredPosition = (Vector2)originalCollectiblePosition;
            }

            collectible.SetAlpha(data.DailyDouble ? 0 : 1);
        }

        private void InitializeDailyDouble(CategoryQuestionTransitionerData data)
        {
            if (data.DailyDouble)
            {
                dailyDouble.Show();
            }
            else
            {
                dailyDouble.Hide();
            }

            dailyDoubleBackgroundAnimation.SetActive(data.DailyDouble);
        }

        /// <summary>
        /// Returns 0 when there is no collectible, so callers using Math.Max fall back to the other
        /// delay.
        /// </summary>
        private float ReadyCollectibleAnimator()
        {
            if (!questionHasCollectible)
            {
                return 0f;
            }

            collectible.gameObject.SetActive(true);
            return collectibleAnimator.Play();
        }

        private float ReadyEventPointsAnimator()
        {
            if (!eventStage)
            {
                return 0f;
            }

            eventPoints.gameObject.SetActive(true);
            return eventPointsAnimator.Play();
        }
    }
}
