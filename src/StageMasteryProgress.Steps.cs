using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The steps of the mastery animation between the slide in and the slide out: the correct-answer
/// count pops up, flies into the star of the new tier and fades, then the star fills.
/// </summary>
public partial class StageMasteryProgress
{
  /// <summary>
  /// Hides the count's group so that it can pop in; nothing to wait for.
  /// </summary>
  private void DisableCanvasGroup()
  {
    canvasGroupToTween.alpha = 0f;
    canvasGroupToTween.transform.localScale = Vector3.zero;
    queue.Consume();
  }

  /// <summary>
  /// Fades the count's group in while it overshoots to POP_IN_SCALE and settles; the next step
  /// starts once the pop has settled.
  /// </summary>
  private void PopTweenablesIn()
  {
    LeanTween.alphaCanvas(canvasGroupToTween, 1f, ALPHA_FADE_TIME);
    LeanTweenHelper.PopIn(canvasGroupToTween.gameObject, POP_IN_SCALE, POP_IN_TIME);
    this.Schedule(POP_IN_TIME, () => queue.Consume());
  }

  /// <summary>
  /// After a short pause, moves the count onto the star that the new tier fills, shrinking it to
  /// TWEEN_END_SCALE, then fades the group out. The star animates as soon as the count arrives.
  /// With no star to fill (every star already full), the count goes to the star row.
  /// </summary>
  private void TweenValueToStar()
  {
    tweenDestination = starToAnimate != null ? starToAnimate.transform.position : stars.transform.position;

    var text = textToTween.gameObject;
    LeanTween.scale(text, Vector3.one * TWEEN_END_SCALE, TWEEN_TIME).setDelay(DELAY_BEFORE_TWEEN);
    LeanTween.move(text, tweenDestination, TWEEN_TIME)
      .setDelay(DELAY_BEFORE_TWEEN)
      .setEase(LeanTweenType.easeInOutCubic)
      .setOnComplete(() =>
      {
        LeanTween.alphaCanvas(canvasGroupToTween, 0f, ALPHA_FADE_TIME);
        queue.Consume();
      });
  }

  /// <summary>
  /// Fills the new tier's star with its sparkle and leaves it on screen for DELAY_BEFORE_CLOSING
  /// before the panel slides out.
  /// </summary>
  private void AnimateStar()
  {
    if (starToAnimate != null)
    {
      starToAnimate.Fill(true);
      starToAnimate.Animate();
    }

    this.Schedule(DELAY_BEFORE_CLOSING, () => queue.Consume());
  }
}
