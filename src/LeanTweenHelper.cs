/*
 * Builds LeanTween animations for UI: fading and recoloring images and text, moving and scaling
 * rect transforms, popping objects in, ticking numbers in text, driving sliders and turning cards
 * through half flips. Most methods start their tweens at once. They return the tween, a
 * RunningTween made from its id, or a TweenCollection holding several tweens. Multi-stage effects
 * split one total time into fixed fractions and order their stages with delays or completion
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

// Some LeanTween methods are referenced in a weird way.  Anytime you need one, you should do these 3 simple steps.
// 1. Add the line  LeanTweenType.{tweenMethodName} ,
// 2. Reference it like so  LeanTweenType.{tweenMethodName}:
// 3. Refer to LeanTweenType.{tweenMethodName} instead of a direct method call like LeanTween.{tweenMethodName}
// ex.  LeanTween.easeInOutQuad  -->  LeanTweenType.easeInOutQuad
// See http://dentedpixel.com/LeanTweenDocumentation/classLeanTweenType.html
public static class LeanTweenHelper
{
	/// <summary>
	/// ToHalfFlipped turns from no rotation to edge-on at 90 degrees around y; FromHalfFlipped
	/// starts edge-on and turns back to zero.
	/// </summary>
	public enum FlipOverType
	{
		ToHalfFlipped, FromHalfFlipped
	};

	public enum CardFaceType
	{
		Back, Front
	};

	public static float CardFlipTime
	{
		get
		{
			return 0.75f;
		}
	}

	/// <summary>
	/// Only alpha is animated, rebuilt each frame from the image's current rgb; without fromAlpha
	/// the tween starts from the alpha the image holds at call time.
	/// </summary>
	public static LTDescr ImageAlpha(Image image, float toAlpha, float time, float? fromAlpha = null)
	{
		return LeanTween.value(image.gameObject, (float val) =>
		{
			image.color = new Color(image.color.r, image.color.g, image.color.b, val);
		}, fromAlpha.HasValue ? fromAlpha.Value : image.color.a, toAlpha, time);
	}

	public static LTDescr ImageColor(Image image, Color toColor, float time)
	{
		return LeanTween.value(image.gameObject, (Color val) =>
		{
			image.color = val;
		}, image.color, toColor, time);
	}

	public static RunningTween TextColor(Text text, Color toColor, float time, float delay = 0)
	{
		return new RunningTween(LeanTween.value(text.gameObject, (Color val) =>
		{
			text.color = val;
		}, text.color, toColor, time).setDelay(delay).id);
	}

	public static LTDescr ScaleUpAndFadeImage(Image image, float time = 0.2f)
	{
		LeanTween.scale(image.gameObject, new Vector3(1.2f, 1.2f, 1f), time).setLoopPingPong(1);
		// The fade starts halfway through the scale-up, and only this fade is returned; with the
		// default 0.2 seconds it runs from 0.1 to 0.3.
		return LeanTween.value(image.gameObject, (float val) =>
		{
			image.color = new Color(image.color.r, image.color.g, image.color.b, val);
		}, 1f, 0f, time).setEase(LeanTweenType.easeInExpo).setDelay(time / 2f);
	}

	public static TweenCollection ScaleAndFadeImage(Image image, float alpha, Vector3 scale, float time)
	{
		return new TweenCollection()
		{
			{ ImageAlpha(image, alpha, time) },
			{ LeanTween.scale(image.gameObject, scale, time) },
		};
	}

	/// <summary>
	/// Without onComplete, the move's completion snaps start back to its original local position
	/// and unit scale; with one, nothing is reset and the callback owns the final state.
	/// </summary>
	public static TweenCollection MoveToPositionWhileScaling(RectTransform finish, RectTransform start, float time, Vector3 scale, UnityEngine.Events.UnityAction onComplete = null)
	{
    TweenCollection tweenCollection = new TweenCollection();
		Vector3 finishPos = finish.ConvertCenterOfRectToLocalPoint(start);
		Vector3 originalPosition = start.localPosition;
		tweenCollection.Add(LeanTween.scale(start.gameObject, scale, time));
		tweenCollection.Add(LeanTween.moveLocal(start.gameObject, finishPos, time).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() =>
		{
			if(onComplete == null)
			{
				start.localPosition = originalPosition;
				start.localScale = Vector3.one;
			}
			else
			{
				onComplete.Invoke();
			}
		}));
    return tweenCollection;
	}

	public static TweenCollection MoveToPositionWhileScaling(Vector3 destination, RectTransform start, float time, Vector3 scale, UnityEngine.Events.UnityAction onComplete = null)
	{
		TweenCollection tweenCollection = new TweenCollection();

		Vector3 originalPosition = start.localPosition;
		tweenCollection.Add(LeanTween.scale(start.gameObject, scale, time));
		tweenCollection.Add(LeanTween.moveLocal(start.gameObject, destination, time).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() =>
		{
			if(onComplete == null)
			{
				start.localPosition = originalPosition;
				start.localScale = Vector3.one;
			}
			else
			{
				onComplete.Invoke();
			}
		}));
		return tweenCollection;
	}

	public static TweenCollection CurvyMoveToPositionWhileScaling(RectTransform finish, RectTransform start, float time, Vector3 scale, UnityEngine.Events.UnityAction onComplete = null)
	{
    TweenCollection tweenCollection = new TweenCollection();
		Vector3 finishPos = finish.ConvertCenterOfRectToLocalPoint(start);
		Vector3 originalPosition = start.localPosition;
		tweenCollection.Add(LeanTween.scale(start.gameObject, scale, time));
		Vector3 intermPos;
		// When Talrerix.ApproximatelyWithinRange accepts the two x values with 10, the bend is
		// pushed 50 units in x, its side taken from the sign of the y change: (0,0) to (5,200)
		// gives (50,100).
		if (Talrerix.ApproximatelyWithinRange(finishPos.x, originalPosition.x, 10))
		{
			// change in x symmetric. just move out in direction towards finish.
			intermPos = new Vector3(originalPosition.x + 50 * Mathf.Sign(finishPos.y - originalPosition.y), (originalPosition.y + finishPos.y) / 2, finishPos.z);
		}
		else
		{		
			// Otherwise the bend sits 10% of the way across in x and halfway in y: (0,0) to
			// (300,200) gives (30,100).
			intermPos = new Vector3(.9f * originalPosition.x + .1f * finishPos.x, (originalPosition.y + finishPos.y) / 2, finishPos.z);
		}

    // LeanTween splines use the first and last points only as control points, so the ends are
    // doubled to make the curve start and end on them.
    Vector3[] path = new Vector3[] { originalPosition, originalPosition, intermPos, finishPos, finishPos };
    tweenCollection.Add(LeanTween.moveSplineLocal(start.gameObject, path, time).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() =>
		{
			if(onComplete == null)
			{
				start.localPosition = originalPosition;
				start.localScale = Vector3.one;
			}
			else
			{
				onComplete.Invoke();
			}
		}));
    return tweenCollection;
	}

	public static LTDescr FloatTextUp(Text text, float floatDistance, float animationTime)
	{
		// The target is fixed from the position at call time, so a call made mid-animation floats
		// further from wherever the text is then.
		Vector3 endingPosition = text.transform.localPosition + new Vector3(0f, floatDistance);
		return LeanTween.moveLocal(text.gameObject, endingPosition, animationTime).setEase(LeanTweenType.easeOutCubic);
	}

	// Make sure image is active, or animation will not play.
	public static TweenCollection PopAndFadeInImage(Image image, float maxScale, float animationTime)
	{
		TweenCollection t = new TweenCollection();
		// Alpha is forced to zero first so the fade always starts invisible; the fade takes the
		// first half of animationTime while the pop spans all of it.
		image.SetAlpha(0f);
		t.Add(LeanTween.alpha(image.rectTransform, 1f, animationTime / 2f));
		t.AddRange(PopIn(image.gameObject, maxScale, animationTime));

		return t;
	}

	public static TweenCollection PopIn(this GameObject obj, float maxScale, float animationTime)
	{
    TweenCollection t = new TweenCollection();
		// The time is split into thirds: grow to maxScale over two, then shrink to unit scale over
		// the last; with 0.9 seconds, growth runs 0 to 0.6 and shrinking 0.6 to 0.9.
		float timeSegment = animationTime / 3f;
    t.Add(LeanTween.scale(obj, Vector3.one * maxScale, timeSegment * 2));
    t.Add(LeanTween.scale(obj, Vector3.one, timeSegment).setDelay(timeSegment * 2));
    return t;
	}

	// Make sure the cashText object is active.
	// Set expandOnAnimate to true if you want the cash text to expand as it ticks up.
	// Animates text fluidly on top of and using the text value.
	public static LTDescr TweenCash(this Text cashText, long currentCash, long newCash, float animationTime, bool expandOnAnimate = true)
	{
		System.Func<long, string> formatter = val => TextFormatter.Cash(val, 2);
		// expandOnAnimate switches the ticking text to Commas; either way the finished text is
		// written with Cash to 2.
		if(expandOnAnimate)
		{
			formatter = TextFormatter.Commas;
		}

		return TweenCount(
			cashText,
			currentCash,
			newCash,
			animationTime,
			formatter,
			val => TextFormatter.Cash(val, 2)
		);
	}

	public static LTDescr TweenPoints(Text pointsText, int currentPoints, int newPoints, float animationTime, TextType pointsTextSize)
	{
		return TweenCount(
			pointsText,
			currentPoints,
			newPoints, animationTime,
			val => TextFormatter.PointsFormattedWithCommas(val, pointsTextSize)
		);
	}
	
	// Make sure the cashText object is active.
	// Animates text fluidly on top of and using the text value.
	public static LTDescr TweenCountNoSpace(Text cashText, int currentCash, int newCash, float animationTime)
	{
		return TweenCount(cashText, currentCash, newCash, animationTime, val => TextFormatter.Count(val, false));
	}
	
	// Make sure the cashText object is active.
	// Animates text fluidly on top of and using the text value.
	public static LTDescr TweenAbbreviatedCountNoSpace(Text cashText, int currentCash, int newCash, float animationTime)
	{
		return TweenCount(cashText, currentCash, newCash, animationTime, val => TextFormatter.AbbreviatedCount(val, false));
	}

	/// <summary>
	/// The tweened float is truncated to long on each update, and float holds integers exactly only
	/// up to 16,777,216. The completion therefore writes endingCount itself, using finalFormatter
	/// when given, so a count from 0 to 1000 ends on exactly 1000.
	/// </summary>
	public static LTDescr TweenCount(Text text, long startingCount, long endingCount, float animationTime, System.Func<long, string> countFormatter, System.Func<long, string> finalFormatter = null)
	{
		return LeanTween.value(text.gameObject, (float count) => 
		{
			text.text = countFormatter((long)count);
		}, startingCount, endingCount, animationTime).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() =>
		{
			if(finalFormatter == null)
			{
				text.text = countFormatter(endingCount);
			}
			else
			{
				text.text = finalFormatter(endingCount);
			}
		});
	}

	// Animates the fill of a slider to the new position.
	public static LTDescr TweenSlider(this Slider slider, float startingValue, float newValue, float animationTime)
	{
		return LeanTween.value(slider.gameObject, (float val) => 
		{
			slider.value = val;
		}, (float)startingValue, (float)newValue, animationTime);
	}

	public static void SetUnFlipped(GameObject gameObject)
	{
		gameObject.transform.rotation = Quaternion.identity;
	}

	public static LTDescr FlipOver(FlipOverType flipType, GameObject gameObject, float time, UnityEngine.Events.UnityAction onComplete = null, bool toggleCameraMode = true)
	{
		// With toggleCameraMode the camera goes perspective for the turn; completion always sets
		// it back to orthographic, whatever the flag.
		Camera.main.orthographic = !toggleCameraMode;

		// The rotation snaps to the start angle: ToHalfFlipped goes 0 to -90, FromHalfFlipped goes
		// 90 to 0, so both halves keep turning the same way.
		Vector3 startingPosition = flipType == FlipOverType.FromHalfFlipped ? new Vector3(0, 90, 0) : Vector3.zero;
		gameObject.transform.rotation = Quaternion.Euler(startingPosition);
		return LeanTween.rotate(gameObject, flipType == FlipOverType.FromHalfFlipped ? Vector3.zero : new Vector3(0, -90, 0), time)
			.setEase(flipType == FlipOverType.ToHalfFlipped ? LeanTweenType.easeInCirc : LeanTweenType.easeOutCirc).setOnComplete(() =>
		{
			Camera.main.orthographic = true;
			onComplete.SafeInvoke();
		});
	}
	public static LTDescr Flip(FlipOverType flipType, CardFaceType face, GameObject gameObject, float time, UnityEngine.Events.UnityAction onComplete = null, bool toggleCameraMode = true)
	{
		Camera.main.orthographic = !toggleCameraMode;

		// Here the edge-on angle depends on face and is shared by both halves: Front runs 0 to
		// -90, then -90 back to 0.
		float yFlip = face == CardFaceType.Front ? -90 : 90;
		Vector3 startingPosition = flipType == FlipOverType.FromHalfFlipped ? new Vector3(0, yFlip, 0) : Vector3.zero;
		gameObject.transform.rotation = Quaternion.Euler(startingPosition);
		return LeanTween.rotate(gameObject, flipType == FlipOverType.FromHalfFlipped ? Vector3.zero : new Vector3(0, yFlip, 0), time)
			.setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
		{
			Camera.main.orthographic = true;
			onComplete.SafeInvoke();
		});
	}

	public static TweenCollection TweenToPositionAndPopOut(ImageOrCanvasGroup imgOrCanvasGroup, Vector3 destination, LeanTweenType movementEase, float time, UnityEngine.Events.UnityAction justBeforeReachPosition = null, UnityEngine.Events.UnityAction onReachPosition = null)
	{
		TweenCollection tweenCollection = new TweenCollection();
		System.Collections.Generic.Queue<UnityEngine.Events.UnityAction> animQueue = new System.Collections.Generic.Queue<UnityEngine.Events.UnityAction>();

		// Time is split into sixths: the move takes four, with the early callback at three. Then a
		// 1.2 pop runs one sixth each way alongside a fade over two. With time 1.2, the move runs
		// 0 to 0.8 and the fade 0.8 to 1.2.
		float unitTime = time / 6f;
		imgOrCanvasGroup.SetAlpha(1f);
		imgOrCanvasGroup.RectTransform.localScale = Vector3.one;

		animQueue.Enqueue(() => {
			imgOrCanvasGroup.GameObject.GetComponent<MonoBehaviour>().Schedule(unitTime * 3f, () => justBeforeReachPosition.SafeInvoke());
			tweenCollection.Add(LeanTween.move(imgOrCanvasGroup.GameObject, destination, unitTime * 4f).setEase(movementEase).setOnComplete(() =>
			{
				onReachPosition.SafeInvoke();
				// Starts the next queued stage, so the pop tweens join the already returned
				// collection only after the move completes.
				animQueue.Consume();
			}));
		});
		animQueue.Enqueue(() => {
			tweenCollection.Add(LeanTween.scale(imgOrCanvasGroup.GameObject, Vector3.one * 1.2f, unitTime).setLoopPingPong(1));
			tweenCollection.Add(LeanTween.value(imgOrCanvasGroup.GameObject, (float val) =>
			{
				imgOrCanvasGroup.SetAlpha(val);
			}, 1f, 0f, unitTime * 2f).setOnComplete(() =>
			{
				animQueue.Consume();
			}));
		});
		animQueue.Consume();
		return tweenCollection;
	}
}
