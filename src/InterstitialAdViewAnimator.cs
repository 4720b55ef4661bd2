/*
 * Wraps an Animator with named triggers and keeps one completion callback per animation. Each new
 * request overwrites the stored callback, and the matching On...Complete method invokes it when
 * called.
 */
using UnityEngine;
using UnityEngine.Events;

public class InterstitialAdViewAnimator : MonoBehaviour {

	[SerializeField] private Animator animator;

	private UnityAction onIntroComplete;
	private UnityAction onFadeToAdComplete;

	public void AnimateIntro(UnityAction onComplete) {
		onIntroComplete = onComplete;
		animator.SetTrigger("Intro");
	}

	public void FadeToAd(UnityAction onComplete) {
		onFadeToAdComplete = onComplete;
		animator.SetTrigger("FadeToAd");
	}

	public void FadeIn() {
		animator.SetTrigger("FadeIn");
	}

	/// <summary>
	/// Uses Invoke directly, so calling this before AnimateIntro has stored a callback throws.
	/// </summary>
	public void OnIntroComplete() {
		onIntroComplete.Invoke();
	}

	public void OnFadeToAdComplete() {
		onFadeToAdComplete.Invoke();
	}
}
