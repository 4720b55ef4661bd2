/*
 * Tweens an audio source's volume between 0 and 1 over 0.8 seconds when a transition begins.
 */
using UnityEngine;

public class FadeAudio : Transitioner
{
	[SerializeField]
	private AudioSource fadeAudio;
	private float finalAlpha = 1.0f;
	private const float FADE_TIME = .8f;


	public override float Begin(int to)
	{
		finalAlpha = to;
		AnimateFade();
		return to;
	}

	private void AnimateFade()
	{
		// Volume runs from the target to its complement, so Begin(0) raises it from 0 to 1.
		LeanTween.value(fadeAudio.gameObject, val => fadeAudio.volume = val, finalAlpha, 1.0f - finalAlpha, FADE_TIME);
	}
}
