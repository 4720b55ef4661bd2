/*
 * Lobby leaderboards button that shows an exclamation bubble while FacebookHelper reports any
 * status other than FullyAuthorized. It re-checks on every AuthenticationStore credential update
 * from Start until OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class LeaderboardsButton : LobbyNotificationButton {
      public override void Initialize(UnityAction onClick,  GameObject container) {
        base.Initialize(onClick, container);
        // Sets the bubble right away, since the event subscription only begins in Start.
        UpdateDisplay();
      }

      void Start() {
        AuthenticationStore.OnCredentialUpdate += UpdateDisplay;
      }

      void OnDestroy() {
        AuthenticationStore.OnCredentialUpdate -= UpdateDisplay;
      }

      void UpdateDisplay() {
        SetNotificationExclamation(FacebookHelper.GetAuthStatus() != FacebookAuthStatus.FullyAuthorized);
      }
    }
}
