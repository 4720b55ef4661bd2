/// <summary>
/// Schedules a player-inactive notification a configured number of seconds from now, with
/// translated text and a fixed group id, every time Create runs.
/// </summary>
public class PlayerInactiveNotificationCreator : ILocalNotificationCreator {
  private const string NOTIFICATION_GROUP_ID = "player_inactive";

  public void Create() {
    var seconds = SettingsStore.GetInt("local_notification_player_inactive_seconds");
    var time = SystemTime.Now.AddSeconds(seconds);
    var message = TranslationStore.GetTranslation("local_notification.player_inactive");

    RaltaRa.SingletonMonoBehaviour<Utilities.LocalNotificationManager>.Instance.Schedule(Utilities.LocalNotificationType.PlayerInactive, message, NOTIFICATION_GROUP_ID, time);
  }
}
