/*
 * Schedules a notification a configured number of hours before the last active offer ends, with
 * translated text and a fixed group id.
 */
using System;

public class LimitedTimeOfferExpiringNotificationCreator : ILocalNotificationCreator {
  private const string NOTIFICATION_GROUP_ID = "jeopardy_limited_time_offer_expiring";

  public void Create() {
    var hoursBefore = SettingsStore.GetInt("limited_time_offer.notification_hours_before_expiry");

    // The notification is skipped when no offer is active or its fire time would not be in the
    // future; for example, an offer ending in 3 hours with a 6-hour lead is skipped.
    if (!OfferManager.HasActiveOffer || OfferManager.LastOfferEndTime <= SystemTime.Now + TimeSpan.FromHours(hoursBefore))
    {
      return;
    }

    var message = TranslationStore.GetTranslation("local_notification.limited_time_offer_expiring");
    var time = OfferManager.LastOfferEndTime - TimeSpan.FromHours(hoursBefore);

    RaltaRa.SingletonMonoBehaviour<Utilities.LocalNotificationManager>.Instance.Schedule(Utilities.LocalNotificationType.LimitedTimeOfferExpiring, message, NOTIFICATION_GROUP_ID, time);
  }
}
