/*
 * Runs the splash screen: it signs the user in, loads the game and offers the entry button. Start
 * deletes stored credentials whose environment does not match, then shows either an authenticating
 * message or the login buttons. It also starts a coroutine that runs delayed initialization and
 * later enables the troubleshoot button. Every login failure path goes through AuthFailure, which
 * shows the login buttons again and shows its error modal only once loading is done. A successful
 * load, reached through the callbacks LoadAuthenticationStore hands to AuthenticationStore.Load,
 * ends in ProfileSetupSuccess, which shows the play button.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using Fabric.Crashlytics;
using Facebook.Unity;
using Game;
using RaltaRa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using Application = UnityEngine.Application;

public class SplashController : MasterController
{
    [SerializeField] private SplashModals modals;
    [SerializeField] private SplashView splashView;

    // Achievement State UI
    [SerializeField] private Text welcomeBlurbText;
    [SerializeField] private JButton enterGameButton;

    [SerializeField] private DelayedInit delayedInit;

    /// <summary>
    /// Seconds after delayed init before the troubleshoot button is enabled, unless a load result
    /// has enabled it sooner.
    /// </summary>
    private int maxSecondsToShowTroubleshootButton = 10;

    private bool gameCenterAuthenticatedThisSession;
    /// <summary>
    /// Set once the fade and delayed init are done; before then, AuthFailure still shows the login
    /// buttons but skips its error modal.
    /// </summary>
    private bool doneLoading;

    public void TryGamePlatformLogin()
    {
        splashView.ShowInfoText(TranslationStore.GetTranslation("splash.authenticating"));
        NativeGamesPlatform.SignIn(success =>
        {
            // A failed native sign-in still proceeds when an existing game-center auth validates.
            // After platform auth, only a validated Google Play Games auth counts as success; any
            // other non-failed status is treated as failure with the play_games credential type.
            if (success || AuthenticationStore.ValidateGameCenterAuth())
            {
                AuthenticationStore.AuthenticateGamePlatform(authStatus =>
                {
                    if (authStatus == AuthenticationStore.AuthenticationStatus.Failed)
                    {
                        AuthFailure(() => ShowGenericConnectionErrorModal(StandaloneAuthenticationHelper.GetDeviceGamePlatformCredentialType()));
                        LogGamePlatformAuthFailure();
                    }
                    else if (AuthenticationStore.ValidateGooglePlayGamesAuth())
                    {
                        LogGamePlatformAuthSuccess(authStatus);
                    }
                    else
                    {
                        AuthFailure(() => ShowGenericConnectionErrorModal("play_games"));
                        LogGamePlatformAuthFailure();
                    }
                });
            }
            else
            {
                AuthFailure(() => ShowGenericConnectionErrorModal(StandaloneAuthenticationHelper.GetDeviceGamePlatformCredentialType()));
                LogGamePlatformAuthFailure();
            }
        });
        // Logged as soon as sign-in starts, before either callback runs.
        JeopardyLogger.GooglePlayLoginButtonClicked();
    }

    public void TryFacebookLogin()
    {
        splashView.ShowInfoText(TranslationStore.GetTranslation("splash.authenticating"));
        AuthenticationStore.AuthenticateFacebook(authStatus =>
        {
            // A cancellation shows the cancelled modal but, unlike a failure, logs no failure
            // event.
            if (authStatus == AuthenticationStore.AuthenticationStatus.Cancelled)
            {
                AuthFailure(() => ShowSignInCancelledModal("facebook"));
            }
            else if (authStatus == AuthenticationStore.AuthenticationStatus.Failed)
            {
                AuthFailure(() => ShowGenericConnectionErrorModal("facebook"));
                JeopardyLogger.FacebookAuthFailure();
            }
            else
            {
                JeopardyLogger.FacebookAuthSuccess();
                JeopardyLogger.NewUser(authStatus);
            }
        });
        JeopardyLogger.FacebookLoginButtonClicked();
    }

    public void ShowGuestLoginWarningModal()
    {
        modals.ShowGuestLoginWarningModal(TryGuestLogin);
    }

    public void TryGuestLogin()
    {
        splashView.ShowInfoText(TranslationStore.GetTranslation("splash.authenticating"));
        AuthenticationStore.AuthenticateUniqueId(authStatus =>
        {
            if (authStatus == AuthenticationStore.AuthenticationStatus.Failed)
            {
                AuthFailure(() => ShowGenericConnectionErrorModal("unique_identifier"));
                JeopardyLogger.GuestAuthFailure();
            }
            else
            {
                JeopardyLogger.GuestAuthSuccess();
                JeopardyLogger.NewUser(authStatus);
            }
        });
    }

    protected override void HandleBackButtonPressed()
    {
        // Back closes the top splash modal if one is open, and only otherwise quits the
        // application.
        if (CloseModalViaBackButton())
        {
            return;
        }
        Application.Quit();
    }

    private bool CloseModalViaBackButton()
    {
        return modals.CloseModalViaBackButton();
    }

    private void ShowGenericConnectionErrorModal(string credentialType)
    {
        modals.ShowGenericConnectionErrorModal(credentialType);
    }

    private void ShowSignInCancelledModal(string credentialType)
    {
        modals.ShowSignInCancelledModal(credentialType);
    }

    private void Start()
    {
        // A stored token from another environment is deleted first, so the next check treats the
        // device as having no credentials: it shows the login buttons and logs an install.
        if (AuthenticationStore.CredentialTokenExists() && !AuthenticationStore.CredentialEnvironmentMatches())
        {
            AuthenticationStore.DeleteAuthInfo();
        }
        if (AuthenticationStore.CredentialTokenExists())
        {
            splashView.ShowInfoText(TranslationStore.GetTranslation("splash.authenticating"));
        }
        else
        {
            ShowLoginButtons();
            JeopardyLogger.ApplicationInstall();
        }

        // The view receives LoadAuthenticationStore and the support modal as callbacks, so
        // authentication loading is triggered from the view.
        splashView.Initialize(Transitioner, LoadAuthenticationStore, ShowCustomerSupportModal);
        StartCoroutine(DeferredStart());
    }

    private IEnumerator DeferredStart()
    {
        // AuthFailure shows no error modal until this wait and delayed init have finished.
        yield return new WaitForSeconds(FadeScreen.FadeTime);

        delayedInit.Init();
        doneLoading = true;
        // With the default of 10, the troubleshoot button appears about fade time plus 10 s after
        // Start, unless AuthSuccess or AuthFailure enabled it earlier.
        yield return new WaitForSeconds(maxSecondsToShowTroubleshootButton);

        splashView.EnableTroubleShootButton();
    }

    private void LoadAuthenticationStore()
    {
        // The parameterless AuthFailure overload is passed here, giving a generic error modal with
        // a null credential type.
        AuthenticationStore.Load(AuthSuccess, AuthFailure);
    }

    private void AuthSuccess()
    {
        splashView.ShowInfoText(TranslationStore.GetTranslation("splash.loading"));
        ProfileSetupSuccess();
        splashView.EnableTroubleShootButton();
    }

    private void ProfileSetupSuccess()
    {
        // All load steps run inside BulkUpdater.Update's callback, so the play button and welcome
        // text appear only after them.
        BulkUpdater.Update(() =>
        {
            Valrovan.Instance.OnGameLoad();
            var userId = Valrovan.Instance.User.Id;
            // Crash-reporting user and environment keys are set only for a real user id; -1 is
            // skipped.
            if (userId != -1)
            {
                Crashlytics.SetUserIdentifier(userId.ToString());
                Crashlytics.SetKeyValue("environment", EnvironmentStore.ActiveEnvironment.Name.ToLower());
            }
            // Either a pending reference-data update or applied remote download data forces one
            // reload. Because |= does not short-circuit, both updates are applied even when the
            // first already asks for a reload.
            var shouldReload = ReferenceDataUpdater.ApplyPendingUpdate();
            shouldReload |= RemoteDataStore.ApplyDownloadData(Valrovan.Instance.User.JustStarted);

            if (shouldReload)
            {
                Valrovan.Instance.ForceReload();
            }

            var grantedItems = Valrovan.Instance.User.GrantStartingItemsIfApplicable();
            JeopardyLogger.InitialGrantedItemsReceipt(grantedItems);

            AuthenticationStore.UpdateAuthStateAfterSignIn();
            // The Facebook connection is recorded and the friend count fetched only when both the
            // SDK session and the stored auth say Facebook.
            if (FB.IsLoggedIn && AuthenticationStore.AuthenticatedWithFacebook)
            {
                IncentivizedFacebookConnectManager.RecordFbConnected(true);
                AuthenticatedUserSocialDataManager.FetchFbFriendsCount(JeopardyLogger.FacebookFriendsCountLog, errorMsg =>
                {
                    return;
                });
            }
            AuthenticatedUserSocialDataManager.SetUserDetailsForAuthenticatedSocialPlatforms();

            AuthenticationStore.SetBestAvatar();
            JeopardyLogger.UpdateUser();

            splashView.HideInfoText();
            splashView.ShowPlayButton();
            SetWelcomeBlurbAndButtonActionBasedOnAchievementState();
            JeopardyLogger.WelcomeScreenAppeared();
        });

        // Push registration runs outside the bulk update and forwards the device token to
        // Helpshift; its failure callback does nothing.
        Push.Instance.RegisterPushToken(deviceToken =>
        {
            var helpshift = Helpshift.HelpshiftSdk.getInstance();
            helpshift.registerDeviceToken(deviceToken);
        }, () =>
        {
            return;
        });
    }

    private void AuthFailure()
    {
        AuthFailure(() => ShowGenericConnectionErrorModal(null));
    }

    /// <summary>
    /// The troubleshoot button is enabled on every failure, whatever doneLoading is.
    /// </summary>
    private void AuthFailure(UnityAction errorToShow)
    {
        ShowLoginButtons();
        if (doneLoading)
        {
            errorToShow();
        }
        splashView.EnableTroubleShootButton();
    }

    private void RegisterGameCenterAuthTimeout()
    {
        TimeoutHelper.Instance.RegisterTimeout("GameCenterAuth", TimeoutHelper.TIMEOUT_GAME_PLATFORM_AUTH, () =>
        {
            AuthFailure(() => modals.ShowGameCenterAuthFailedModal());
        });
    }

    private void ShowCustomerSupportModal()
    {
        splashView.SetTroubleshootingButtonOnTop(false);

        // The first callback restores the troubleshoot button's layering and opens the Helpshift
        // conversation. The second runs a reset-data modal flow that ends by reloading the Splash
        // scene. The third only restores the layering.
        modals.ShowCustomerSupportModal(() =>
        {
            splashView.SetTroubleshootingButtonOnTop(true);
            ShowHelpshiftConversation();
        }, () =>
        {
            modals.ShowModalFlowForResetUserData(() =>
            {
                TransitionToScene("Splash");
            });
        }, () =>
        {
            splashView.SetTroubleshootingButtonOnTop(true);
        });
    }

    private void ShowLoginButtons()
    {
        splashView.HideInfoText();
        JeopardyLogger.LoginScreenAppeared();
        splashView.ShowAndroidButton();
        splashView.ShowSecureGameBlurb(SocialPlatform.GooglePlay);
        splashView.ShowFacebookButton();
        splashView.ShowGuestButton();
        splashView.ShowPrivacyPolicyButton();
    }

    private void SetWelcomeBlurbAndButtonActionBasedOnAchievementState()
    {
        // Users eligible for the first-show achievement get a welcome text, and the button starts
        // a game on the last unlocked stage for their level with the Carousel launch location.
        // Everyone else gets a welcome-back text, and the button goes to the Lobby scene.
        if (AchievementHelper.EligibleForGameFirstShowFinished())
        {
            welcomeBlurbText.text = TranslationStore.GetTranslation("welcome_to_jeopardy");
            enterGameButton.SetAction(() =>
            {
                Valrovan.Instance.CurrentGameParameters = new Parameters(StageStore.LastUnlockedStage(Valrovan.Instance.User.Level), Parameters.LaunchLocations.Carousel);
                JeopardyLogger.StartShowButtonClicked();
                TransitionToScene("Game");
            });
        }
        else
        {
            welcomeBlurbText.text = TranslationStore.GetTranslation("valrovan.welcome_back");
            enterGameButton.SetAction(() =>
            {
                JeopardyLogger.StartShowButtonClicked();
                TransitionToScene("Lobby");
            });
        }
    }

    private void LogGamePlatformAuthSuccess(AuthenticationStore.AuthenticationStatus authStatus)
    {
        JeopardyLogger.GooglePlayAuthSuccess();
        JeopardyLogger.NewUser(authStatus);
    }

    private void LogGamePlatformAuthFailure()
    {
        JeopardyLogger.GooglePlayAuthFailure();
    }
}
