/*
 * A Facebook-backed event leaderboard wrapped with a sign-in or authorize prompt. While the player
 * is not fully authorized, an instantiated sign-in button is configured through FacebookHelper and
 * the board content is hidden; once authorized, the prompt hides and the content shows. A
 * credential-update subscription, added in Start and removed in OnDestroy, re-checks the status
 * and loads the board when authorization completes.
 */
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace View {

    public class FacebookLeaderboard : MonoBehaviour {
        [SerializeField] private PrefabInstantiator facebookSignInButtonPrefabber;
        [SerializeField] private EventLeaderboard eventLeaderboard;
        [SerializeField] private GameObject facebookAuthContainer;
        [SerializeField] private GameObject turnOffWhenNotAuthed;

        private FacebookSignInButton facebookSignInButton;
        private UnityAction<string> transitionToScene;
        private AuthenticationModalActions authModalActions;

        /// <summary>
        /// Must run before any credential update arrives, since the status handlers use the sign-in
        /// button created here.
        /// </summary>
        public void Initialize(Sprite pointsIcon, Model.Stage stage, LeaderboardStoreHelper store, UnityAction tabClick, FacebookAuthStatus fbAuthStatus, AuthenticationModalActions authModalActions, UnityAction<string> transitionToScene) {
            eventLeaderboard.Initialize(store, pointsIcon, stage, tabClick);
            this.authModalActions = authModalActions;
            this.transitionToScene = transitionToScene;
            facebookSignInButton = facebookSignInButtonPrefabber.Instantiate<FacebookSignInButton>();
            UpdateDisplayForAuthStatus(fbAuthStatus);
        }

        public void Show() {
            eventLeaderboard.Show();
        }

        public void Hide() {
            eventLeaderboard.Hide();
        }

        void Start() {
            AuthenticationStore.OnCredentialUpdate += DoAfterAuthStatusChanged;
        }

        private void UpdateDisplayForAuthStatus(FacebookAuthStatus fbAuthStatus) {
            if (fbAuthStatus == FacebookAuthStatus.FullyAuthorized) {
                ShowAuthorizedView();
            } else {
                facebookSignInButton.SetRewardStateForIncentivizedConnect();
                // FacebookHelper receives callbacks for both outcomes: the authorize-required view
                // and the sign-in-required view, which differ only in the button text key.
                FacebookHelper.SetUpSignInOrAuthorizeButton(facebookSignInButton.Button, authModalActions, transitionToScene, DoAfterAuthStatusChanged, ShowAuthorizeRequiredView, ShowSignInRequiredView);
            }
        }

        private void ShowAuthorizedView() {
            facebookAuthContainer.SetActive(false);
            turnOffWhenNotAuthed.SetActive(true);
        }

        private void ShowAuthorizeRequiredView() {
            facebookAuthContainer.SetActive(true);
            turnOffWhenNotAuthed.SetActive(false);
            facebookSignInButton.SetText("leaderboards.authorize");
        }

        private void ShowSignInRequiredView() {
            facebookAuthContainer.SetActive(true);
            turnOffWhenNotAuthed.SetActive(false);
            facebookSignInButton.SetText("splash.connect");
        }

        /// <summary>
        /// Re-reads the status, refreshes the prompt, and triggers a load only when the player is
        /// fully authorized.
        /// </summary>
        private void DoAfterAuthStatusChanged() {
            FacebookAuthStatus fbAuthStatus = FacebookHelper.GetAuthStatus();
            UpdateDisplayForAuthStatus(fbAuthStatus);
            if (fbAuthStatus == FacebookAuthStatus.FullyAuthorized) {
                eventLeaderboard.TryToLoad();
            }
        }

        /// <summary>
        /// Unsubscribes from the static event so a destroyed board is not called on later
        /// credential updates.
        /// </summary>
        void OnDestroy() {
            AuthenticationStore.OnCredentialUpdate -= DoAfterAuthStatusChanged;
        }

    }
}
