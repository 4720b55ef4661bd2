using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace View
{
    /// <summary>
    /// Base lobby button with an optional notification bubble. It shows either an exclamation or a
    /// capped count, and can hide itself together with an outer container.
    /// </summary>
    public class LobbyNotificationButton : MonoBehaviour {
      [SerializeField] JButton button;
      [SerializeField] Text notificationText;
      [SerializeField] GameObject notificationBubble;

      GameObject container;
      bool active;

      protected bool Active {
        get { return active; }
      }

      /// <summary>
      /// The container must be set here before SetActive is used.
      /// </summary>
      public virtual void Initialize(UnityAction onClick, GameObject container) {
        button.SetAction(onClick);
        this.container = container;
      }

      protected void SetNotificationExclamation(bool on) {
        notificationText.text = "!";
        notificationBubble.SetActive(on);
      }

      protected void SetNotification(int count, int maxBeforeTruncation) {
        // Counts of zero or below hide the bubble instead of showing a number.
        if (count < 1) {
          notificationBubble.SetActive(false);
          return;
        }

        notificationBubble.SetActive(true);
        notificationText.text = TextFormatter.CappedNumber(count, maxBeforeTruncation);
      }

      protected void SetActive(bool active) {
        this.active = active;
        // Turns both this button and its container on or off, so any layout space around it is
        // hidden as well.
        gameObject.SetActive(active);
        container.SetActive(active);
      }
    }
}
