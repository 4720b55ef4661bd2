/*
 * Shows a pointing arrow over a target after a short delay: PointAt waits DELAY seconds, places
 * and rotates the arrow, fades it in, then starts an endless bob. Each tween is added to
 * runningTweens so that Reset can cancel them, stop any pending scheduled call and hide the arrow.
 * Initialize must run before PointAt or Reset because it creates that collection.
 */
using UnityEngine;
using UnityEngine.UI;

public class FTUEArrow : MonoBehaviour
{
	private const float DELAY = 0.8f;
    private const float FADE_TIME = 0.3f;

    [SerializeField]
    private Image arrow;

    private TweenCollection runningTweens;

    public void Initialize()
    {
	    // A repeated Initialize first clears the previous arrow before replacing the collection.
	    if (runningTweens != null)
	    {
		    Reset();
	    }
	    runningTweens = new TweenCollection();
    }

    public void Reset()
    {
	    runningTweens.Cancel();
	    StopAllCoroutines();
	    arrow.SetAlpha(0);
    }

    public void PointAt(FTUEArrowData data)
    {
	    this.Schedule(DELAY, () =>
	    {
		    arrow.rectTransform.position = data.ThingToPointAt.transform.position;
		    arrow.rectTransform.rotation = Quaternion.identity;
		    arrow.rectTransform.Rotate(0, 0, data.Rotation);
		    // The 0.75 offset is applied after rotating, along the arrow's own up axis, so with
		    // Rotation 0 it sits above the target and with 180 below it.
		    arrow.rectTransform.position += arrow.rectTransform.up * 0.75f;
        
		    // This looks silly, but we do it because sometimes we want to cancel the tweens after the arrow disappears
		    LTDescr bobbingTween = null;
        
		    // The bob starts and is registered only when the fade-in completes, so a Reset before
		    // then has only the fade to cancel.
		    var fadeInTween = FadeInArrow().SetOnComplete(() =>
		    {
			    bobbingTween = BobArrow();
			    runningTweens.Add(new RunningTween(bobbingTween));
		    });
        
		    runningTweens.Add(new RunningTween(fadeInTween));
	    });
    }

    private LTDescr FadeInArrow()
    {
	    return LeanTweenHelper.ImageAlpha(arrow, 1, FADE_TIME);
    }

    private LTDescr BobArrow()
    {
	    // Ping-pongs between the current position and a point 0.5 units further along the arrow's
	    // up axis, FADE_TIME each way, until cancelled.
	    return LeanTween.value(arrow.gameObject, (val) => arrow.rectTransform.position = val, arrow.rectTransform.position, arrow.rectTransform.position + arrow.rectTransform.up * 0.5f, FADE_TIME)
		    .setEase(LeanTweenType.easeInOutSine)
		    .setLoopPingPong();
    }
}
