/*
 * Cycles a vertical ticker through event banners, showing one at a time with a countdown clock and
 * a click action. UpdateBanners, reached through UpdateBannersWhenNextPossible, refills a queue
 * and builds the first banner. With two or more banners, a delayed Invoke starts
 * ScrollToNextBanner, which builds the next view, tweens the list up by one banner height, then
 * requeues the old data, destroys its view, snaps the list back and schedules the next scroll.
 * Initialize must run before any update, and CancelAnimations is the shared reset for disable,
 * enable and every update.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using Utilities;

namespace View {
  public class EventBannerTicker : MonoBehaviour {
    [SerializeField] private MultiPrefabInstantiator bannerPrefabber;
    [SerializeField] private PrefabInstantiator clockPrefabber;
    [SerializeField] private float timeBetweenTransitions;
    [SerializeField] private float transitionAnimationLength;
    [SerializeField] private Transform bannerListTransform;
    [SerializeField] private GameObject bannerListBackground;
    [SerializeField] private CanvasGroup clockContainerCanvasGroup;
    [SerializeField] private JButton button;
    private ClockWithInfoText clock;
    private Queue<EventBannerData> banners;
    private BannerViewAndData currentBanner;
    private BannerViewAndData previousBanner;
    private int numBanners;
    private float tickerBannerHeight;
    private bool initialized;
    private RunningTween clockFadeTween;
    private RunningTween scrollTween;

    /// <summary>
    /// Half the scroll length, so a fade-out and a fade-in together last one transition; for
    /// example a 0.8 second transition gives 0.4 second fades.
    /// </summary>
    private float ClockFadeAnimationLength { get { return transitionAnimationLength / 2f; } }

    public struct BannerViewAndData {
      public readonly EventBannerData BannerData;
      public readonly TickerBanner BannerView;
      public BannerViewAndData(EventBannerData bannerData, TickerBanner bannerView) {
        BannerData = bannerData;
        BannerView = bannerView;
      }
    }

    public void Initialize() {
      clock = clockPrefabber.Instantiate<ClockWithInfoText>();
      banners = new Queue<EventBannerData>();
      initialized = true;
    }

    /*
     * Setter for banner data that waits until the banners aren't scrolling.
     * Used when doing actions that make a rapid succession of update calls
     * and canceling is undesirable.
     */
    public void UpdateBannersWhenNextPossible(List<EventBannerData> allBannerData) {
      // With no scroll in flight the new data applies at once; otherwise the rebuild waits for the
      // end of the frame in which the current scroll completes, so rapid calls never cut a scroll
      // short.
      if (scrollTween == null) {
        UpdateBanners(allBannerData);
      } else {
        scrollTween.AssociatedTween.AddOnComplete(() => {
          MonoBehaviourExtensions.OnFrameEnd(this, () => UpdateBanners(allBannerData));
        });
      }
    }

    public void CancelAnimations() {
      // Cancelling by method name drops a delayed scroll that StartIdleScrollAnimation has
      // scheduled but not yet run.
      CancelInvoke("ScrollToNextBanner");
      ResetScrollPosition();
      scrollTween.Cancel();
      scrollTween = null;
      clockFadeTween.Cancel();
      clockFadeTween = null;
    }

    public void StartIdleScrollAnimation() {
      // The queue holds only the banners not on screen, so with a single banner it would be empty
      // when ScrollToNextBanner dequeues.
      if (numBanners <= 1) {
        return;
      } 
      // Calls the private ScrollToNextBanner after timeBetweenTransitions seconds; its completion
      // calls back here, which chains the scrolls into a loop.
      Invoke("ScrollToNextBanner", timeBetweenTransitions);
    }

    private void UpdateBanners(List<EventBannerData> allBannerData) {
      CancelAnimations();

      bannerPrefabber.DestroyAllObjects();
      banners.Clear();
      // numBanners counts every banner, including the one that will be on screen, while after
      // setup the queue holds one fewer.
      numBanners = allBannerData.Count;
      foreach (EventBannerData bannerData in allBannerData) {
        banners.Enqueue(bannerData);
      }
      bannerListBackground.gameObject.SetActive(numBanners > 0);

      if (numBanners == 0) {
        // The default struct has null BannerData, which makes EnableButtonAndClockForNewBanner
        // return early, including when OnEnable calls it.
        currentBanner = default(BannerViewAndData);
        DisableButtonAndHideClock(animate: false);
        return;
      }

      SetUpFirstBanner();
      if (numBanners > 1) {
        StartIdleScrollAnimation();
      }
    }

    private void SetUpFirstBanner() {
      InstantiateNextBanner();
      EnableButtonAndClockForNewBanner(currentBanner.BannerData, animate: false);

      // Cache height for later calculations.
      tickerBannerHeight =
          currentBanner.BannerView.GetComponent<RectTransform>().rect.height;
      // ResetScrollPosition depends on the cached height, so it has to come after the line above.
      ResetScrollPosition();
    }

    private void ScrollToNextBanner() {
      InstantiateNextBanner();
      // The button is disabled and the clock fades out while the list moves, so no click is bound
      // to a banner that is mid-scroll.
      DisableButtonAndHideClock(animate: true);

      // Do everything after the previous banner has scrolled out of view
      TweenToNextBanner().AddOnComplete(() => {
        // Order after the scroll: show the new banner's clock, requeue and destroy the old banner,
        // snap the list back, then schedule the next scroll.
        EnableButtonAndClockForNewBanner(currentBanner.BannerData, animate: true);

        DestroyPreviousBanner();
        ResetScrollPosition();
        StartIdleScrollAnimation();
      });

    }

    private void InstantiateNextBanner() {
      // Keeps the outgoing banner so DestroyPreviousBanner can requeue its data and remove its
      // view once the scroll ends.
      previousBanner = currentBanner;

      EventBannerData nextBannerData = banners.Dequeue();
      
      TickerBanner nextBannerView = bannerPrefabber.InstantiateOneOfMany<TickerBanner>();
      nextBannerView.Initialize(
        nextBannerData.BannerPrefab,
        nextBannerData.Locked,
        nextBannerData.LockedLevel,
        nextBannerData.EventName);

      currentBanner = new BannerViewAndData(nextBannerData, nextBannerView);
    }

    private void DestroyPreviousBanner() {
      // Requeuing at the back makes the ticker loop; with banners A, B, C, showing A leaves the
      // queue as [B, C], and after scrolling to B it becomes [C, A].
      banners.Enqueue(previousBanner.BannerData);
      Destroy(previousBanner.BannerView.gameObject);
    }

    private void DisableButtonAndHideClock(bool animate) {
      button.Interactable = false;
      clockContainerCanvasGroup.alpha = 1f;

      if (!animate) {
        clock.gameObject.SetActive(false);
      } else {
        var tween = FadeClock(fadeIn: false);
        tween.AddOnComplete(() => clock.gameObject.SetActive(false));
      }
    }

    private void EnableButtonAndClockForNewBanner(EventBannerData newBannerData, bool animate) {
      // Null reaches here when the banner list was emptied, since currentBanner is then the
      // default struct.
      if (newBannerData == null) {
        return;
      }

      // The feature has already ended, so there is nothing to count down to.
      if (!newBannerData.TimedFeature.GetActive() && newBannerData.TimedFeature.GetStartDate() < SystemTime.Now) {
        clock.gameObject.SetActive(false);
        return;
      }

      clock.gameObject.SetActive(true);
      // When animating, the clock starts fully transparent so FadeClock can bring it in from 0 to
      // 1.
      clockContainerCanvasGroup.alpha = animate ? 0f : 1f;
      button.Interactable = true;

      // The lambda chooses the label and the remaining time each time it is evaluated: an active
      // feature counts down to its end date, a not-yet-active one to its start date.
      clock.Initialize(() => {
          if (newBannerData.TimedFeature.GetActive()) {
            clock.SetInfoText("event_stage.ends_in");
            return newBannerData.TimedFeature.GetEndDate() - SystemTime.Now;
          } else {
            clock.SetInfoText("event_stage.starts_in");
            return newBannerData.TimedFeature.GetStartDate() - SystemTime.Now;
          }
        });
      clock.StartTicking();

      button.SetAction(newBannerData.OnClick);

      if (animate) {
        FadeClock(fadeIn: true);
      }
    }

    private LTDescr TweenToNextBanner() {
      // Moves the list up one banner height from where it sits, for example from 50 to 150 with
      // 100-unit banners, easing in and out; clearing scrollTween on completion lets
      // UpdateBannersWhenNextPossible apply updates at once again.
      scrollTween = new RunningTween(LeanTween.moveLocal(
        bannerListTransform.gameObject,
        bannerListTransform.localPosition + new Vector3(0f, tickerBannerHeight, 0f),
        transitionAnimationLength)
        .setEase(LeanTweenType.easeInOutQuad)
        .SetOnComplete(() => {
          scrollTween = null;
        }));
      return scrollTween.AssociatedTween;
    }

    private LTDescr FadeClock(bool fadeIn) {
      clockFadeTween = new RunningTween(LeanTween.value(clock.gameObject, (val) => {
        clockContainerCanvasGroup.alpha = val;
        },
        fadeIn ? 0f : 1f,
        fadeIn ? 1f : 0f,
        ClockFadeAnimationLength)
      .SetOnComplete(() => {
        clockFadeTween = null;
      }));
      return clockFadeTween.AssociatedTween;
    }

    private void ResetScrollPosition() {
      // Resting position is half a banner height up, for example 50 for a 100-unit banner.
      bannerListTransform.localPosition = new Vector3(0f, tickerBannerHeight / 2f, 0f);
    }

    private void OnDisable() {
      // Stops the pending scroll and both tweens when the ticker is disabled.
      CancelAnimations();
    }

    private void OnEnable() {
      // Banners might be updated while previous panel is open.
      if (!initialized) {
        return;
      }

      // Restarts from a clean state: cancels leftovers, schedules the next scroll if there are two
      // or more banners, and shows the current banner's clock without a fade.
      CancelAnimations();
      StartIdleScrollAnimation();
      EnableButtonAndClockForNewBanner(currentBanner.BannerData, animate: false);
    }
  }
}
