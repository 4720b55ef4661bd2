/*
 * Shows an interstitial ad view and runs the caller's finish callback when the ad ends, or when a
 * failsafe timeout fires first. PlayAd's first callback logs the appearance and starts that
 * timeout, its second cancels the timeout, and its third finishes as a normal close.
 */
using UnityEngine;
using UnityEngine.Events;

public class InterstitialAdController : BaseController
{
    [SerializeField] private InterstitialAdView view;

    private UnityAction onAdFinish;
    private bool hideOnFinish;
    private string location;

    private static readonly string InterstitialAdTimeoutName = "openInterstitialAd";

    public void Enable(string location, UnityAction onAdFinish, bool hideOnFinish = true)
    {
        this.location = location;
        this.onAdFinish = onAdFinish;
        this.hideOnFinish = hideOnFinish;

        view.Show();

        view.PlayAd(this.location, () =>
        {
            RegisterAdFailsafeTimeout();
        }, () =>
        {
            TimeoutHelper.Instance.UnregisterTimeout(InterstitialAdTimeoutName);
        }, () =>
        {
            HideAndCallOnAdFinish(false);
        });
    }

    private void HideAndCallOnAdFinish(bool adFailedToOpen)
    {
        onAdFinish.SafeInvoke();
        // Clearing the callback leaves nothing for a later finish path, such as the timeout, to
        // invoke again.
        onAdFinish = null;

        if (hideOnFinish)
        {
            view.Hide();
        }

        if (adFailedToOpen)
        {
            JeopardyLogger.EndGameAdAppearFailed(this.location);
        }
        else
        {
            JeopardyLogger.EndGameAdDisappear(this.location);
        }
    }

    private void RegisterAdFailsafeTimeout()
    {
        JeopardyLogger.EndGameAdAppear(location);
        // On expiry, ad state is cleaned up and the finish path runs with the failure flag, so the
        // appear-failed event is logged.
        TimeoutHelper.Instance.RegisterTimeout(InterstitialAdTimeoutName, TimeoutHelper.TIMEOUT_OPEN_INTERSTITIAL_AD, delegate
        {
            AdManager.CleanUpFromInterstitialAd();
            HideAndCallOnAdFinish(true);
        });
    }
}
