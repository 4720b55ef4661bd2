/*
 * Shows a countdown to an event's Finish time next to the event's icon. Show and Hide scale the
 * label in and out with LeanTween over 0.25 s and start or stop the shine's idle animation. Update
 * rewrites the text every frame. With no event, the text is the translated "na".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
  public class StageEventDurationLabel : MonoBehaviour
  {
    [SerializeField] private Text timeRemainingText;
    [SerializeField] private Image eventIcon;
    [SerializeField] private GenericShineAnimator animator;

    private Model.Event evt;

    public void Hide()
    {
      LeanTween.scale(transform as RectTransform, new Vector3(0, 0, 0), 0.25f).setEase(LeanTweenType.easeInExpo);
      animator.StopIdleAnimation();
    }

    public void Show(Model.Event evt)
    {
      animator.StartIdleAnimation();
      LeanTween.scale(transform as RectTransform, new Vector3(1, 1, 1), 0.25f).setEase(LeanTweenType.easeOutExpo);

      this.evt = evt;

      // If the event is null, the icon from an earlier event stays in place and only the text
      // changes.
      if (this.evt != null)
      {
        eventIcon.sprite = this.evt.Icon();
      }
      SetTimeRemainingText();
    }

    private void Update()
    {
      SetTimeRemainingText();
    }

    private void SetTimeRemainingText()
    {
      if (evt == null)
      {
        timeRemainingText.text = TranslationStore.GetTranslation("na");
      }
      else
      {
        var timeRemaining = evt.Finish - SystemTime.Now;
        // The int cast drops fractional seconds, so 90.7 s remaining is formatted as a 90 s span.
        timeRemainingText.text = TextFormatter.LongDuration(new TimeSpan(0, 0, (int)timeRemaining.TotalSeconds));
      }
    }
  }
}
