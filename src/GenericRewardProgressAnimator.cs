/*
 * Animates the reward screen's progress slider, a scale pop, a saturate trigger and the
 * hard-currency claim. A claim queues steps on the top bar: show, expand, fly an icon into the
 * hard-currency slot, count up, then contract. Animate plays that queue. The grant callback runs
 * when expansion finishes and disables input, and input is enabled again on contraction.
 * Initialize must be called first, because it supplies the slider, text, particles and top bar
 * that the other methods use.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GenericRewardProgressAnimator : MonoBehaviour
{
	private const float SLIDER_ANIMATION_TIME = 2.2f;
	private const float SLIDER_ANIMATION_DELAY = 0.7f;
	private const float POP_ANIMATION_DURATION = 0.125f;
	private const float POP_ANIMATION_SCALE = 0.925f;
	private const float HARD_CURRENCY_SEND_UP_TIME = 0.7f;
	/// <summary>
	/// The same key is used to disable and re-enable input, so the two calls pair up.
	/// </summary>
	private const string INPUT_MANAGER_BLOCK_REASON = "generic_reward_grant";
	private const float DELAY_BEFORE_CLOSING_AFTER_CLAIM = 0.25f;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private View.CurrencyAnimator tweenableHardCurrencyIcon;

	private Slider progressSlider;
	private Text progressCount;
	private ParticleSystem progressSliderParticles;
	private View.TopBar topBar;
	private UnityAction grantHardCurrencyReward;
	private UnityAction hardCurrencyAnimationOnComplete;
	private long hardCurrencyRewardAmount;

	public void Initialize(Slider progressSlider, Text progressCount, ParticleSystem progressSliderParticles, View.TopBar topBar)
	{
		this.progressSlider = progressSlider;
		this.progressCount = progressCount;
		this.progressSliderParticles = progressSliderParticles;
		this.topBar = topBar;
		// The icon's tween target comes from the top bar, so topBar must be assigned before this
		// line.
		tweenableHardCurrencyIcon.Initialize(shouldTweenIcon: true, tweenTo: this.topBar.HardCurrency.RectTransform);

		Reset();
	}

	public void Reset()
	{
		NullOutHardCurrencyAnimationCallbacks();
		ResetHardCurrencyIcons();
	}
    
    public void AnimateHardCurrencyRewardClaim(long rewardAmount, UnityAction grantReward, UnityAction onComplete)
    {
	    grantHardCurrencyReward = grantReward;
	    hardCurrencyRewardAmount = rewardAmount;

	    // A zero or negative amount skips all animation, granting and completing immediately;
	    // grantReward is called directly here, so it must be non-null.
	    if (rewardAmount <= 0)
	    {
		    grantReward();
		    onComplete.SafeInvoke();
		    return;
	    }
	    
	    // This runs after contraction: it clears state, waits DELAY_BEFORE_CLOSING_AFTER_CLAIM
	    // (0.25 s) before onComplete, and queues and plays a hide of the top bar.
	    hardCurrencyAnimationOnComplete = () =>
	    {
		    Reset();

		    this.Schedule(DELAY_BEFORE_CLOSING_AFTER_CLAIM, onComplete);

		    topBar.QueueHide();
		    topBar.Animate();
	    };
	    
	    // The icon is moved back to its start and shown before it is queued to fly.
	    tweenableHardCurrencyIcon.SetToOriginalPosition();
	    tweenableHardCurrencyIcon.gameObject.SetActive(true);
	    
	    var animProperties = new CurrencyTextAnimPropertiesBuilder()
								.AmountChangedBy((int)hardCurrencyRewardAmount)
								.Build();
	    
	    topBar.QueueShow();
	    topBar.QueueExpandHard(() => 
	    {
		    InputManager.Disable(INPUT_MANAGER_BLOCK_REASON);
		    grantHardCurrencyReward.SafeInvoke();
	    });

	    topBar.QueueTweenIconToHard(tweenableHardCurrencyIcon);
	    topBar.QueueTweenHard(animProperties);
	    // On contraction: input comes back, the icon is hidden, and then the stored completion
	    // runs. It is read before the fields are cleared, so the clearing has to come last.
	    topBar.QueueContractHard(() => 
	    {
		    InputManager.Enable(INPUT_MANAGER_BLOCK_REASON);
		    
		    ResetHardCurrencyIcons();
		    
		    hardCurrencyAnimationOnComplete.SafeInvoke();
		    NullOutHardCurrencyAnimationCallbacks();
	    });
	    
	    topBar.Animate();
    }

	/// <summary>
	/// After a 0.7 s delay, the count text and the slider both tween from initialProgress to
	/// currentProgress over 2.2 s with the same ease. The text is rounded to whole numbers, e.g. 3
	/// to 7 of 10 steps through 3, 4, 5, 6, 7 against 10. Only the slider tween's completion calls
	/// onComplete.
	/// </summary>
	public virtual void AnimateProgressSlider(int progressRequirement, int initialProgress, int currentProgress, UnityAction onComplete)
	{
		this.Schedule(SLIDER_ANIMATION_DELAY, () =>
		{
			progressSliderParticles.EnableEmission();

			LeanTween.value(progressCount.gameObject, (val) =>
			 {
				 var actualValue = Mathf.RoundToInt(val);
				 progressCount.text = TextFormatter.Fraction(actualValue, progressRequirement);
			 }, initialProgress, currentProgress, SLIDER_ANIMATION_TIME).setEase(LeanTweenType.easeOutSine);

			progressSlider.TweenSlider(initialProgress, currentProgress, SLIDER_ANIMATION_TIME)
				.setEase(LeanTweenType.easeOutSine)
				.setOnComplete(() =>
				{
					onComplete();
				});
		});
	}

    public void Pop()
    {
        // Shrinks from scale 1 to 0.925 and back once, 0.125 s each way.
        LeanTween.value(gameObject, (value) =>
		{
			transform.localScale = value;
		}, Vector3.one, POP_ANIMATION_SCALE * Vector3.one, POP_ANIMATION_DURATION).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong(1);
    }

    public void Colorize() 
    {     
		animator.SetTrigger("saturate");
	}

	/// <summary>
	/// The icon is hidden before it is repositioned, so the jump back is not visible.
	/// </summary>
	private void ResetHardCurrencyIcons()
	{
		tweenableHardCurrencyIcon.gameObject.SetActive(false);
		tweenableHardCurrencyIcon.SetToOriginalPosition();
	}
	
	private void NullOutHardCurrencyAnimationCallbacks()
	{
		grantHardCurrencyReward = null;
		hardCurrencyAnimationOnComplete = null;
		hardCurrencyRewardAmount = 0;
	}

	/// <summary>
	/// Drops the stored closures so they no longer hold on to callers after destruction.
	/// </summary>
	private void OnDestroy()
	{
		NullOutHardCurrencyAnimationCallbacks();
	}
}
