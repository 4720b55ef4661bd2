/*
 * Schedules an ending-soon notification for each active tournament that asks for one, a configured
 * number of seconds before its end.
 */
using Model;

public class TournamentEndingSoonNotificationCreator : ILocalNotificationCreator {
  private const int DEFAULT_SECONDS_BEFORE_END = 60 * 60 * 24; // One day
  private const string NOTIFICATION_GROUP_ID = "jeopardy_tournament_ending_soon";

  public void Create() {
    var translationKey = TranslationStore.GetTranslation("local_notification.tournament_ending_soon");
    var tournaments    = TournamentStore.AllActive();

    // With no active tournaments, the settings are never read and nothing is scheduled.
    if ( tournaments.Count == 0 ) return;

    // The setting falls back to one day when absent.
    var secondsBefore = SettingsStore.GetInt("local_notification_tournament_leaderboard_seconds_before_end",
                                             DEFAULT_SECONDS_BEFORE_END);

    foreach ( var tourney in tournaments ) {
      if ( !tourney.ShouldSendEndingSoonNotification ) continue;

      // A tournament ending 30 hours from now, with the default lead, fires in 6 hours.
      // Tournaments whose fire time has already passed are skipped.
      var time = tourney.EndDate.AddSeconds(-secondsBefore);
      if ( time <= SystemTime.Now ) continue;

      RaltaRa.SingletonMonoBehaviour<Utilities.LocalNotificationManager>.Instance.Schedule(
        Utilities.LocalNotificationType.TournamentEndingSoon, translationKey, NOTIFICATION_GROUP_ID, time);
    }
  }
}
