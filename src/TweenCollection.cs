using System;
using System.Collections.Generic;
using Utilities;
using Coroutine = 			UnityEngine.Coroutine;
using UnityAction = 		UnityEngine.Events.UnityAction;

/// <summary>
/// A group of running tweens that is delayed, eased, cancelled or completed as one.
/// </summary>
public class TweenCollection : List<RunningTween>
{
	/// <summary>
	/// Picks the tween with the greatest duration, ignoring delay, and throws if the collection is
	/// empty.
	/// </summary>
	public RunningTween LongestTween
	{
		get
		{
			if (!this.IsDefinedAndHasElements())
			{
				throw new IndexOutOfRangeException("There are no tweens from which to select a longest tween.");
			}
			RunningTween returnTween = this[0];
			float longestTime = 0f;
			for (int i = 0; i < Count; i++)
			{
				float currentTweenDuration = this[i].Duration;
				if (currentTweenDuration > longestTime)
				{
					longestTime = currentTweenDuration;
					returnTween = this[i];
				}
			}

			return returnTween;
		}
	}

	/// <summary>
	/// Sets the delay on all tweens to be increased be the provided delay.
	/// </summary>
	/// <param name="delay">Delay.</param>
	public void AddDelay(float delay)
	{
		foreach (RunningTween currentTween in this)
		{
			currentTween.AssociatedTween.setDelay(currentTween.AssociatedTween.delay + delay);
		}
	}

	/// <summary>
	/// Sets the delay on all tweens to be the provided delay.
	/// </summary>
	/// <param name="delay">Delay.</param>
	public TweenCollection SetDelay(float delay)
	{
		foreach (RunningTween currentTween in this)
		{
			currentTween.AssociatedTween.setDelay(delay);
		}
		return this;
	}

	/// <summary>
	/// Sets the ease on all the tweens to be the provided type.
	/// </summary>
	/// <param name="ease">Ease.</param>
	public TweenCollection SetEase(LeanTweenType ease)
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].AssociatedTween.setEase(ease);
		}
		return this;
	}

	/// <summary>
	/// Shortcut for LeanTween.cancel() on every tween.
	/// </summary>
	/// <param name="callOnComplete">If set to <c>true</c> call on complete.</param>
	public void Cancel(bool callOnComplete = false)
	{
		foreach (RunningTween currentTween in this)
		{
			LeanTween.cancel(currentTween.Id, callOnComplete);
		}
	}

	public void Add(LTDescr tween)
	{
		Add(new RunningTween(tween.id));
	}

	public void Add(int id)
	{
		Add(new RunningTween(id));
	}

	/// <summary>
	/// The callback goes only on the tween that ends last, so it runs once after the whole group
	/// ends.
	/// </summary>
	public TweenCollection SetOnComplete(UnityAction onComplete)
	{
		// Chosen from the delays and times at this moment; changing delays later can make a
		// different tween end last.
		LastTween().setOnComplete(()=>
		{
			if(onComplete != null)
			{
				onComplete();
			}
		});
		return this;
	}

	/// <summary>
	/// Finish time is delay + time; with delays 0 and 0.5 and times 1 and 0.3, the first ends at 1
	/// and is chosen over 0.8.
	/// </summary>
	public LTDescr LastTween()
	{
		if (Count == 0)
		{
			throw new IndexOutOfRangeException("Unable to get the last tween to finish because there are no tweens.");
		}

		RunningTween returnTween = this[0];
		float longestTime = 0f;
		foreach (RunningTween currentTween in this)
		{
			float timeThisWillFinish = currentTween.AssociatedTween.delay + currentTween.AssociatedTween.time;
			if (timeThisWillFinish > longestTime)
			{
				longestTime = timeThisWillFinish;
				returnTween = currentTween;
			}
		}

		return returnTween.AssociatedTween;
	}

}
