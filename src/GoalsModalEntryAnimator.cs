/*
 * Runs the animations of one goal entry: a delayed tween of the progress slider and its count
 * text, a small scale pop, a saturate trigger, and a hard-currency reward claim played through the
 * top bar's queue. The claim stores its callbacks in fields that the queued steps read when they
 * run. Reset and OnDestroy clear those fields and hide the flying icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using System;
using Model;

public class GoalsModalEntryAnimator : MonoBehaviour
{
	const float SLIDER_ANIMATION_TIME = 2.2f;
	const float SLIDER_ANIMATION_DELAY = 0.7f;

	const float POP_ANIMATION_DURATION = 0.125f;
	const float POP_ANIMATION_SCALE = 0.925f;

	const float HARD_CURRENCY_SEND_UP_TIME = 0.7f;

	[SerializeField] Animator animator;
	[SerializeField] View.CurrencyAnimator tweenableHardCurrencyIcon;

	Slider progressSlider;
	Text progressCount;
	ParticleSystem progressSliderParticles;
	View.TopBar topBar;

	UnityEngine.Events.UnityAction grantHardCurrencyReward;
	UnityEngine.Events.UnityAction hardCurrencyAnimationOnComplete;
	long hardCurrencyRewardAmount;

	public void Initialize( Slider progressSlider, Text progressCount, ParticleSystem progressSliderParticles, View.TopBar topBar )
	{
		this.progressSlider = progressSlider;
		this.progressCount = progressCount;
		this.progressSliderParticles = progressSliderParticles;
		this.topBar = topBar;
		// The flying currency icon is aimed at the top bar's hard-currency display, so Initialize
		// needs a top bar before any claim animation.
		tweenableHardCurrencyIcon.Initialize( true, this.topBar.HardCurrency.RectTransform );

		Reset();
	}

	public void Reset()
	{
		NullOutHardCurrencyAnimationCallbacks();
		ResetHardCurrencyIcons();
	}

	public void AnimateHardCurrencyRewardClaim( long rewardAmount, UnityEngine.Events.UnityAction grantReward, UnityEngine.Events.UnityAction onComplete )
	{
		this.grantHardCurrencyReward = grantReward;
		this.hardCurrencyAnimationOnComplete = onComplete;
		this.hardCurrencyRewardAmount = rewardAmount;

		tweenableHardCurrencyIcon.SetToOriginalPosition();
		tweenableHardCurrencyIcon.gameObject.SetActive( true );

		// The amount is cast from long to int for the text animation.
		CurrencyTextAnimProperties currencyTextProperties = new CurrencyTextAnimPropertiesBuilder().AmountChangedBy( (int)hardCurrencyRewardAmount ).Build();

		// The queued steps run in order: expand, then grant the reward, fly the icon, tween the
		// number, and contract. The reward is granted as the bar expands, before the number counts
		// up.
		topBar.QueueExpandHard( delegate { grantHardCurrencyReward.SafeInvoke(); } );
		topBar.QueueTweenIconToHard( tweenableHardCurrencyIcon );
		topBar.QueueTweenHard( currencyTextProperties );
		// After contracting, the icon is hidden and the completion callback runs. The callbacks
		// are then cleared so a later claim starts from a clean state.
		topBar.QueueContractHard( delegate()
			{
				ResetHardCurrencyIcons();
				hardCurrencyAnimationOnComplete.SafeInvoke();
				NullOutHardCurrencyAnimationCallbacks();
			}
		);

		topBar.Animate();
	}

	public void AnimateProgressSlider( PlayerGoal curGoal, UnityEngine.Events.UnityAction onComplete )
	{
		// Nothing moves for 0.7 s. Then the text and slider tween together over 2.2 s from the
		// last-seen progress to the current progress.
		this.Schedule( SLIDER_ANIMATION_DELAY,
			delegate()
			{
				progressSliderParticles.EnableEmission();

				LeanTween.value( progressCount.gameObject, delegate( float val )
					{
						// The tweened float is rounded for display, so 4.6 is shown as 5 of the
						// requirement.
						int progressIntValue = Mathf.RoundToInt( val );
						this.progressCount.text = TextFormatter.Fraction( progressIntValue, curGoal.ProgressRequirement );
					}, curGoal.ProgressLastSeen, curGoal.Progress, SLIDER_ANIMATION_TIME ).setEase( LeanTweenType.easeOutSine );

				LeanTweenHelper.TweenSlider( progressSlider, curGoal.ProgressLastSeen, curGoal.Progress, SLIDER_ANIMATION_TIME ).setEase( LeanTweenType.easeOutSine )
					.setOnComplete( delegate() { onComplete(); } );
			} ); 
	}

	public void Pop()
	{
		// Shrinks to 0.925 scale over 0.125 s, then ping-pongs back once, taking about 0.25 s in
		// all.
		LeanTween.value( gameObject, delegate( Vector3 value )
		{
			transform.localScale = value;
		}, Vector3.one, POP_ANIMATION_SCALE * Vector3.one, POP_ANIMATION_DURATION ).setEase( LeanTweenType.easeInOutQuad ).setLoopPingPong( 1 );
	}

	public void Colorize()
	{
		animator.SetTrigger( "saturate" );
	}

	void ResetHardCurrencyIcons()
	{
		tweenableHardCurrencyIcon.gameObject.SetActive( false );
		tweenableHardCurrencyIcon.SetToOriginalPosition();
	}

	void NullOutHardCurrencyAnimationCallbacks()
	{
		grantHardCurrencyReward = null;
		hardCurrencyAnimationOnComplete = null;
		hardCurrencyRewardAmount = 0;
	}

	void OnDestroy()
	{
		NullOutHardCurrencyAnimationCallbacks();
	}
}
