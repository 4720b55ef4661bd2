/*
 * Animates the wager display flying into a target slot. Initialize fills the collectible, the
 * event points and the wager value from the theme. GoToWagerAmount tweens the wager to the
 * target's centre while fading it out and shrinking it to zero scale.
 */
using UnityEngine;

namespace View
{
  public class WagerAmountAnimator : MonoBehaviour
  {
    [SerializeField] private float timeToHitTarget;
    [SerializeField] private RectTransform targetLocation;
    [SerializeField] private QuestionWager questionWager;
    [SerializeField] private RectTransform questionWagerRect;
    [SerializeField] private CanvasGroup questionWagerCanvasGroup;
    [SerializeField] private QuestionCollectible questionCollectible;
    [SerializeField] private QuestionEventPoints questionEventPoints;

    public float TimeToHitTarget { get { return timeToHitTarget; } }

    public void Initialize(int amount, IGameTheme theme)
    {
      questionCollectible.Initialize(theme.CollectibleForQuestion());
      questionEventPoints.Initialize(theme);
      questionWager.Set(amount, theme);
    }

    public float GoToWagerAmount()
    {
      Vector3 centerOfTargetLocation = Talrerix.ConvertCenterOfRectToLocalPoint(targetLocation, questionWagerRect);

      TweenCollection tweenCollection = new TweenCollection();
      tweenCollection.Add(LeanTween.move(questionWagerRect, centerOfTargetLocation, timeToHitTarget).setEase(LeanTweenType.easeOutExpo));
      tweenCollection.Add(LeanTween.alphaCanvas(questionWagerCanvasGroup, 0.0f, timeToHitTarget).setEase(LeanTweenType.easeOutExpo));
      tweenCollection.Add(LeanTween.scale(questionWagerRect, Vector3.zero, timeToHitTarget).setEase(LeanTweenType.easeOutExpo));

      // Returns the shared tween duration so the caller can time what follows. The tweens are only
      // started here, not awaited.
      return timeToHitTarget;
    }
  }
}
