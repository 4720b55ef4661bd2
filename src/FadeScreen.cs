/*
 * Fades a full-screen image in or out with LeanTween, cancelling any fade still running so only
 * one tween drives the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScreen : Transitioner
{
	[SerializeField]
	private Image fadeImage;
	private int? activeTweenId = null;

	private float finalAlpha = 1.0f;
	/// <summary>
	/// Shared by every instance through the static FadeTime property.
	/// </summary>
	private static float defaultFadeTime = .8f;
	private static float delayFrames = 2f;


	public static float FadeTime
	{
		get
		{
			return defaultFadeTime;
		}

		set
		{
			defaultFadeTime = value;
		}
	}


	public override float Begin(int to)
	{
		if (activeTweenId != null)
		{
			LeanTween.cancel((int)activeTweenId);
		}
		finalAlpha = to;
		// The reported duration includes the start delay: at 60 fps that is 0.8 + 2/60, about 0.83
		// seconds.
		return FadeTime + AnimateFade();
	}

	private float AnimateFade()
	{
		fadeImage.gameObject.SetActive(true);
		// Alpha starts at the opposite of the target, so each fade covers the full range.
		fadeImage.color = new Color(13f / 255f, 21f / 255f, 45f / 255f, 1.0f - finalAlpha);
		LTDescr tween = LeanTween.alpha(fadeImage.gameObject.GetComponent<RectTransform>(), finalAlpha, FadeTime)
			.setDelay(delayFrames / Application.targetFrameRate);
		activeTweenId = tween.id;
		// Fading to transparent deactivates the image when the tween completes.
		if (Mathf.Approximately(finalAlpha, 0f))
		{
			tween.setOnComplete(() =>
				fadeImage.gameObject.SetActive(false));
		}
		return tween.delay;
	}
}
