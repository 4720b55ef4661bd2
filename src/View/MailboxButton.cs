/*
 * Lobby mailbox button whose bubble shows the number of mailbox messages, capped at a setting
 * value. It updates on Initialize and then on every MailboxMessageStore update, from Start until
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class MailboxButton : LobbyNotificationButton {
      public override void Initialize(UnityAction onClick,  GameObject container) {
        base.Initialize(onClick, container);
        // Shows the count right away, since the event subscription only begins in Start.
        UpdateDisplay();
      }

      void UpdateDisplay() {
        var messageCount = MailboxMessageStore.All().Count;
        SetNotification(messageCount,
          SettingsStore.GetInt("mailbox_panel_notification_bubble_max"));
      }

      void Start() {
        MailboxMessageStore.OnUpdate += UpdateDisplay;
      }

      void OnDestroy() {
        MailboxMessageStore.OnUpdate -= UpdateDisplay;
      }
    }
}
