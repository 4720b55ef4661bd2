/*
 * Plays a stage mastery reward as a chain of queued steps. Initialize must run first, because it
 * fills the header text, the star to animate and the stage icon. Animate queues the steps and then
 * onComplete. Some steps advance the queue themselves, while others wait for FinishedAnimating to
 * be called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utilities;
using Model;

public partial class StageMasteryProgress : MonoBehaviour
{
  private const float POP_IN_TIME = 0.5f;
  private const float POP_IN_SCALE = 1.25f;

  private const float TWEEN_TIME = 0.6f;
  private const float TWEEN_END_SCALE = 0.5f;
  private const float ALPHA_FADE_TIME = 0.3f;

  private const float DELAY_BEFORE_CLOSING = 2.5f;
  private const float DELAY_BEFORE_TWEEN = 0.3f;

  [SerializeField] private PrefabInstantiator headerInstantiator;
  [SerializeField] private StageMasteryStars stars;
  [SerializeField] private Text textToTween;
  [SerializeField] private CanvasGroup canvasGroupToTween;
  [SerializeField] private Image stage;
  [SerializeField] private Animator animator;

  private StageMasteryStar starToAnimate;
  private Vector3 tweenDestination;
  private Queue<UnityAction> queue = new Queue<UnityAction>();

  public void Initialize(int tier, Stage stage)
  {
    StageMasteryHeader header = this.headerInstantiator.Instantiate<StageMasteryHeader>();
    this.textToTween.text = header.Initialize(stage);
    // The stars receive one less than tier; for example, tier 3 passes 2. The star they return is
    // the one animated later.
    this.starToAnimate = this.stars.Initialize(tier - 1, true);
    this.stage.sprite = stage.Icon("set");
  }

  public void Animate(UnityAction onComplete)
  {
    queue.Enqueue(StartAnimation);
    queue.Enqueue(DisableCanvasGroup);
    queue.Enqueue(PopTweenablesIn);
    queue.Enqueue(TweenValueToStar);
    queue.Enqueue(AnimateStar);
    queue.Enqueue(SlideOut);
    // onComplete goes last, so it runs only after SlideOut has advanced the queue.
    queue.Enqueue(onComplete);
    queue.Consume();
  }

  public void FinishedAnimating()
  {
    queue.Consume();
  }

  private void SlideOut()
  {
    animator.SetTrigger("SlideOut");
    // The queue moves on as soon as the slide is triggered, without waiting for it to end.
    queue.Consume();
  }

  private void StartAnimation()
  {
    // This step does not advance the queue. The chain resumes when FinishedAnimating is called.
    animator.SetTrigger("SlideIn");
  }
}
