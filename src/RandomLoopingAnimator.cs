/*
 * Fires the same trigger on every listed animator in a loop: first after initialDelay, then again
 * after each animationLength plus a random pause between minLoopSeconds and maxLoopSeconds, each
 * step queued through Schedule.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomLoopingAnimator : MonoBehaviour
{
	[SerializeField] List<Animator> animators;
	[SerializeField] string trigger;
	[SerializeField] float animationLength, minLoopSeconds, maxLoopSeconds, initialDelay;

	void OnEnable ()
	{
		this.Schedule (initialDelay, () => {
			PlayAnimation();
		});
	}

	private void PlayAnimation()
	{
		animators.ForEach(animator => { 
			animator.SetTrigger(trigger); 
		});
		this.Schedule (animationLength, OnAnimationComplete);
	}

	private void OnAnimationComplete()
	{
		float loopTime = Random.Range (minLoopSeconds, maxLoopSeconds);
		this.Schedule (loopTime, () => {
			PlayAnimation();
		});
	}
}
