/*
 * Wraps the Adjust SDK. Setup starts tracking with an app token and environment and keeps the
 * latest install attribution in Attribution. The tracking methods send events tagged with the
 * current user's id.
 */
using UnityEngine;
using com.adjust.sdk;
using Model;

namespace Utilities
{
  public static class InstallAttribution
  {
    public static AdjustAttribution Attribution { get; set; }

    /// <summary>
    /// These strings are used as Adjust event tokens; TrackRevenue always sends under
    /// EVENT_PURCHASE.
    /// </summary>
    public const string EVENT_PURCHASE = "ADJUST_EVENT_TOKEN_PURCHASE";
    public const string EVENT_SECOND_STAGE_UNLOCKED = "ADJUST_EVENT_TOKEN_SECOND_STAGE_UNLOCKED";
    public const string EVENT_TUTORIAL_COMPLETE = "ADJUST_EVENT_TOKEN_TUTORIAL_COMPLETE";

    public static void Setup(string adjustAppToken, AdjustEnvironment adjustEnvironment)
    {
      AdjustConfig adjustConfig = new AdjustConfig(adjustAppToken, adjustEnvironment);
      adjustConfig.setAttributionChangedDelegate(InstallAttributionChanged, "Adjust");

      Adjust.start(adjustConfig);
    }

    public static void TrackRevenue(double amount, string currencyCode)
    {
      AdjustEvent eventToTrack = new AdjustEvent(EVENT_PURCHASE);
      eventToTrack.setRevenue(amount, currencyCode);
      TrackAdjustEvent(eventToTrack);
    }

    public static void TrackEvent(string eventName)
    {
      AdjustEvent eventToTrack = new AdjustEvent(eventName);
      TrackAdjustEvent(eventToTrack);
    }

    private static void TrackAdjustEvent(AdjustEvent adjustEvent)
    {
      int userId = Valrovan.Instance.User.Id;

      // only send user_id if available, -1 means user hasn't initialized yet (e.g. during splash screen events)
      if (userId != -1)
      {
        adjustEvent.addCallbackParameter("user_id", userId.ToString());
        adjustEvent.addPartnerParameter("user_id", userId.ToString());
      }

      Adjust.trackEvent(adjustEvent);
    }

    private static void InstallAttributionChanged(AdjustAttribution attrib)
    {
      // Replaced each time Adjust reports a change of attribution.
      Attribution = attrib;
    }
  }
}
