/// <summary>
/// Schedules one local notification about the currency pot. If the pot is already claimable, it
/// uses the forgot-to-collect text and fires a configured number of seconds from now. Otherwise it
/// uses the pot-full text and fires at the time CurrencyPotStore reports the pot will be full.
/// </summary>
public class JeopardyPotFullNotificationCreator : ILocalNotificationCreator {
  private const string NOTIFICATION_GROUP_ID = "jeopardy_pot_full";

  public void Create() {
    var notificationText = "";
    var time = default(System.DateTime);
    
    if ( CurrencyPotStore.IsClaimable ) {
      notificationText = TranslationStore.GetTranslation("local_notification.forgot_to_collect_jeopardy_pot");
      time = SystemTime.Now.AddSeconds( SettingsStore.GetInt("local_notification_forgot_jeopardy_pot_seconds") );
    }
    else {
      notificationText = TranslationStore.GetTranslation("local_notification.jeopardy_dollar_pot_full");
      time = CurrencyPotStore.WhenPotWillBeFull;
    }

    RaltaRa.SingletonMonoBehaviour<Utilities.LocalNotificationManager>.Instance.Schedule(Utilities.LocalNotificationType.JeopardyDollarPotFull, notificationText, NOTIFICATION_GROUP_ID, time);
  }
}
