/*
 * Sets up the native leaderboard and achievements buttons according to the device's game platform
 * and the sign-in state. Initialize stores the modal actions and the scene transition that the
 * buttons need, then configures the buttons. It then reports the score and configures the buttons
 * again if the report succeeds. InitializeNativeButtons is subscribed to credential updates in
 * Start and removed in OnDestroy, so the button actions are rebuilt whenever the credentials
 * change.
 */
using GooglePlayGames;
using System;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace View.LeaderboardPanel
{
  public class AllTimeTopSegment : MonoBehaviour
  {
    [SerializeField] private NativeLeaderboardButton nativeLeaderboardButton;
    [SerializeField] private NativeAchievementsButton nativeAchievementsButton;
    [SerializeField] private PrefabInstantiator entryHeadingsPrefabber;

    private AuthenticationModalActions authModalActions;
    private UnityEngine.Events.UnityAction<string> transitionToScene;
    private void Start()
    {
      AuthenticationStore.OnCredentialUpdate += InitializeNativeButtons;
    }

    public void Initialize(AuthenticationModalActions authModalActions, UnityAction<string> transitionToScene, long score)
    {
      this.authModalActions = authModalActions;
      this.transitionToScene = transitionToScene;

      entryHeadingsPrefabber.Instantiate<GameObject>();

      this.InitializeNativeButtons();

      NativeLeaderboardManager.ReportScore(score,
                                           (success) =>
      {
        if (success)
          this.InitializeNativeButtons();
      });
    }

    private void InitializeNativeButtons()
    {
      var deviceGamePlatform = StandaloneAuthenticationHelper.GetDeviceGamePlatformCredentialType();
      var isAssociatedWithDeviceGamePlatformAccount = AuthenticationStore.CredentialTypes.Contains(deviceGamePlatform);
      var localPlayerIDAndAuthPlayerIDMatch = AuthenticationStore.ValidateLocalGamePlatformMatchesAuth();

      // A null or empty platform type means no native service, so both buttons are hidden and
      // nothing else is set up.
      if (string.IsNullOrEmpty(deviceGamePlatform))
      {
        nativeLeaderboardButton.gameObject.SetActive(false);
        nativeAchievementsButton.gameObject.SetActive(false);
        return;
      }

      nativeLeaderboardButton.Initialize(deviceGamePlatform);
      nativeAchievementsButton.Initialize(deviceGamePlatform, () =>
      {
        JeopardyLogger.NativeAchievementButtonClicked();
        NativeAchievementsManager.ShowAchievementsUI();
      });

      // There are three cases. If the local player matches the authenticated player, the button
      // opens the native leaderboard and achievements are shown. If the account holds this
      // platform's credential but the players differ, the button shows a mismatch modal. Otherwise
      // the button starts sign-in.
      if (localPlayerIDAndAuthPlayerIDMatch)
      {
        // The leaderboard action is assigned only when the rank and score callback arrives, so
        // those values can be logged on click.
        NativeLeaderboardManager.GetRankAndScoreOfLocalUser((rank, score) =>
        {
          nativeLeaderboardButton.SetAction(() =>
          {
            JeopardyLogger.NativeLeaderboardButtonClicked(rank, (int)score);
            NativeLeaderboardManager.ShowLeaderboardUI();
          });
        });

        nativeAchievementsButton.ShowButton();
        NativeAchievementsManager.SyncAchievements();
      }
      else if (isAssociatedWithDeviceGamePlatformAccount)
      {
        nativeLeaderboardButton.SetAction(authModalActions.ShowLocalGamePlatformDoesNotMatchAuthErrorModal);
      }
      else
      {
        nativeLeaderboardButton.SetAction(() =>
        {
          if (deviceGamePlatform == "game_center") { JeopardyLogger.GameCenterLoginButtonClickLeaderboards(); }
          else { JeopardyLogger.GooglePlayLoginButtonClickLeaderboards(); }

          // InitializeNativeButtons is handed to the sign-in call so that the buttons can be
          // reconfigured afterwards.
          StandaloneAuthenticationHelper.SignInToAccount(deviceGamePlatform,
                                                         authModalActions,
                                                         transitionToScene,
                                                         InitializeNativeButtons);
        });
      }
    }

    private void OnDestroy()
    {
      AuthenticationStore.OnCredentialUpdate -= InitializeNativeButtons;
    }
  }
}
