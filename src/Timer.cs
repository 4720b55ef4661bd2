/*
 * Drives a slider countdown from a question's remaining time, fires a halfway callback and an end
 * callback, and can freeze with a fading overlay. Initialize refills the slider and clears the
 * flags. StartUp then records the starting remaining time and total duration, and only after that
 * does Update move the slider. Disable stops all further updates. A freeze is cut short by Update
 * as soon as the question's remaining time drops.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

  [SerializeField] private Slider slider;
  [SerializeField] private Image freezeEffect;

  private Question question;
  private bool done;
  private bool initialized;

  private bool started;
  
  private bool passedHalfway;
  private UnityAction doOnEnd;
  private UnityAction doOnHalfDone;
  
  public void Initialize(Question question, UnityAction doOnEnd, UnityAction doOnHalfDone = null) {
    this.doOnEnd = doOnEnd;
    this.doOnHalfDone = doOnHalfDone;
    this.question = question;
    slider.value = slider.maxValue;
    done = false;
    passedHalfway = false;
    initialized = true;
    // Clears any freeze left from the previous question at once; EndFreeze does nothing when no
    // freeze is active.
    EndFreeze(instant: true);
    started = false;
  }

  private double lastRemaining;
  private double duration;
  private float buffer;
  public void StartUp(float buffer) {
    started = true;
    this.buffer = buffer;
    lastRemaining = question.TimeRemaining;
    duration = question.TotalTimeAllowed;
  }

  public void Disable() {
    done = true;  
  }
  
  private bool frozen;
  private LTDescr unfreezeTimeout;
  private int freezeCount;

  /// <param name="duration">If <c>null</c>, there will be no unfreeze timeout.</param>
  public void StartFreeze(float? duration = null, bool showFreezeEffect = false) {
    if (frozen) {
      return;
    }

    if (showFreezeEffect) {
      SetFreezeAlpha(alpha: 1.0f);
    }
    
    frozen = true;
    // Each freeze gets a new id, so a scheduled unfreeze can tell whether it still belongs to the
    // current freeze.
    var freezeId = ++freezeCount;

    if (!duration.HasValue) {
      return;
    }

    // A timeout from an earlier freeze finds a larger freezeCount if another freeze has started
    // since, and leaves that newer freeze alone.
    this.Schedule(duration.Value, () => { if (freezeId == freezeCount) this.EndFreeze(); });
  }
  
  public void EndFreeze(bool instant = false) {
    if (!frozen) {
      return;
    }

    SetFreezeAlpha(alpha: 0.0f, instant: instant);
    frozen = false;
  }
  
	private void Update () {
    if (!initialized || !started || done) {
      return;
    }

    var remaining = question.TimeRemaining;
    // Crossing the halfway mark uses up the whole frame, so the end check and the slider update
    // wait until the next frame.
    if (!passedHalfway && slider.value < slider.maxValue / 2) {
      doOnHalfDone.SafeInvoke();
      passedHalfway = true;
    } else {
      if (Mathf.Approximately(slider.value, 0)) {
        doOnEnd();
        done = true;
      }
      else if (remaining < lastRemaining) {
        if (frozen) {
          EndFreeze(instant: true);
        }
        // With maxValue 1 and minValue 0 this gives remaining divided by (duration minus buffer);
        // remaining 5, duration 12, buffer 2 gives 0.5. Lerp clamps its fraction to between 0 and
        // 1.
        slider.value = 1 - Mathf.Lerp(slider.maxValue, slider.minValue, (float)remaining / ((float)duration - buffer));
        lastRemaining = remaining;
      }
    }
  }

  private void SetFreezeAlpha(float alpha, bool instant = false) {
    // Returns early when the overlay already has the target alpha, so no new tween is started.
    if (Mathf.Approximately(freezeEffect.color.a, alpha)) {
      return;
    }

    var duration = instant ? 0 : 0.75f;
    LeanTweenHelper.ImageAlpha(freezeEffect, alpha, duration).setEase(LeanTweenType.linear);
  }
}
