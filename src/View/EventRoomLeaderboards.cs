/*
 * Sets up the event room's global and Facebook leaderboards and switches between them so that only
 * one shows at a time, logging tab clicks.
 */
using Model;
using UnityEngine;

namespace View {
    public class EventRoomLeaderboards : MonoBehaviour {
        [SerializeField] private EventLeaderboard globalLeaderboard;
        [SerializeField] private FacebookLeaderboard fbLeaderboard;

        /// <summary>
        /// Kept so tab-click logging can report which event was shown.
        /// </summary>
        private Model.Event activeEvent;

        public void Prepare(Model.Event activeEvent, Model.Stage stage, AuthenticationModalActions authModalActions, UnityEngine.Events.UnityAction<string> transitionToScene) {
            var authStatus = FacebookHelper.GetAuthStatus();
            this.activeEvent = activeEvent;
            // Each board gets its own store key. The tab callbacks pass true so that only user
            // clicks are logged.
            fbLeaderboard.Initialize(activeEvent.Icon(), stage, new LeaderboardStoreHelper("stage_cumulative_earned_facebook", stage), () => ShowFacebookLeaderboard(true), authStatus, authModalActions, transitionToScene);
            globalLeaderboard.Initialize(new LeaderboardStoreHelper("stage_cumulative_earned", stage), activeEvent.Icon(), stage, () => ShowGlobalLeaderboard(true));

            // Starts on the global board with false, so the initial display is not logged as a
            // click.
            ShowGlobalLeaderboard(false);
        }

        private void ShowGlobalLeaderboard(bool clicked) {
            fbLeaderboard.Hide();
            globalLeaderboard.Show();
            if (clicked) {
                JeopardyLogger.EventRoomLeaderboardButtonClick(activeEvent, "global");
            }
        }

        private void ShowFacebookLeaderboard(bool clicked) {
            fbLeaderboard.Show();
            globalLeaderboard.Hide();
            if (clicked) {
                JeopardyLogger.EventRoomLeaderboardButtonClick(activeEvent, "facebook");
            }
        }
    }
}
