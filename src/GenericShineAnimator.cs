/*
 * Sweeps a shine across a material by tweening its X offset from shineStartOffset to
 * shineEndOffset over shineTime. While shineTweenId is set, ShineOnce and StartIdleAnimation do
 * nothing, and StopIdleAnimation cancels that tween and resets the offset. Idle mode runs one
 * shine after a randomized delay and then a looping delayed call that starts a shine every
 * shineTime + timeBetweenShines seconds. Enabling resets the material and, with autoStart, begins
 * idle mode; disabling or destroying stops it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GenericShineAnimator : MonoBehaviour
{
    [SerializeField]
    private DynamicShineMaterial dynamicShineMaterial;

    [SerializeField]
    private float shineStartOffset = -0.44f;

    [SerializeField]
    private float shineEndOffset = 1f;

    [SerializeField]
    private float shineTime = 1.2f;

    [SerializeField]
    private float timeBetweenShines = 1.3f;
    
    [SerializeField]
    private float initialDelay = 1f;

    [SerializeField]
    private bool autoStart;
    
    [SerializeField]
    private float initialDelayRandomness = 0;

    private int? shineTweenId;

    public void ShineOnce(UnityAction onComplete = null)
    {
        if (shineTweenId != null)
        {
            return;
        }

        shineTweenId = TweenShine().setOnComplete(() => onComplete.SafeInvoke()).id;
    }

    public void StartIdleAnimation()
    {
        if (shineTweenId != null) 
        {
            return;
        }
        
        // NextDouble lies in [0, 1), so initialDelay 1 with randomness 0.5 gives a delay from 1 up
        // to just under 1.5 s.
        var actualInitialDelay = initialDelay + (float)(Gilbert.GetRand().NextDouble() * initialDelayRandomness);
        
        shineTweenId = TweenShine().setDelay(actualInitialDelay).setOnComplete(() => 
        {
            // The id is replaced by the loop's id, so a stop cancels the repeating call. With the
            // defaults, 1.2 + 1.3 gives a 2.5 s period: a 1.2 s sweep followed by 1.3 s of rest.
            shineTweenId = LeanTween.delayedCall(shineTime + timeBetweenShines, () => TweenShine())
                                        .setLoopClamp()
                                        .id;
        }).id;
    }

    public void StopIdleAnimation()
    {
        if (shineTweenId == null)
        {
            return;
        }
        
        LeanTween.cancel(shineTweenId.Value);

        shineTweenId = null;
        ResetMaterial();
    }

    private LTDescr TweenShine()
    {
        return LeanTween.value(gameObject, offset => dynamicShineMaterial.SetXOffset(offset), shineStartOffset, shineEndOffset, shineTime);
    }

    private void ResetMaterial()
    {
        // Puts the shine back at its start offset, off the visible area when the defaults are
        // used.
        dynamicShineMaterial.SetXOffset(shineStartOffset);
    }
    
    private void OnEnable() 
    {
	    ResetMaterial();
	    
    	if (autoStart)
	    {
		    StartIdleAnimation();
	    }
    }
    
    private void OnDisable()
    {
    	StopIdleAnimation();
    }
    
    private void OnDestroy()
    {
        StopIdleAnimation();
    }
}
