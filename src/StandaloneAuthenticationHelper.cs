/*
 * Runs the standalone sign-in and sign-out flows for linked credentials and drives all of their UI
 * through a caller-supplied bundle of modal callbacks. SignInToAccount picks a Facebook or
 * game-platform flow by credential type. Each flow authenticates through AuthenticationStore, then
 * links the credential through CredentialLinkManager and branches on success, failure or conflict.
 * A conflict opens a modal with two choices, each gated by a confirmation modal. SignOutOfAccount
 * unlinks the credential and clears local state only when the server reports success. The
 * processing modal is shown at the start of a flow and hidden when the link or unlink callback
 * arrives.
 */
using UnityEngine.Events;

/// <summary>
/// Two callbacks handed to the conflict modal, one per button; ShowAuthConflictModal builds them as
/// closures over the conflicting account's data.
/// </summary>
public struct AuthConflictModalActions {
  public readonly UnityAction KeepCurrentAccount;
  public readonly UnityAction SignInToOtherAccount;

  public AuthConflictModalActions(UnityAction keepCurrentAccount, UnityAction signInToOtherAccount) {
    KeepCurrentAccount = keepCurrentAccount;
    SignInToOtherAccount = signInToOtherAccount;
  }
}

/// <summary>
/// Every UI step of the flows goes through these callbacks. They are called directly rather than
/// through SafeInvoke, so any callback a flow reaches must be non-null or the call throws.
/// </summary>
public struct AuthenticationModalActions {
    /// <summary>
    /// Receives the conflicting account's data to display, plus the two choice callbacks the
    /// modal's buttons should run.
    /// </summary>
    public readonly UnityAction<CredentialLinkManager.LinkCredentialConflictData, AuthConflictModalActions> ShowAuthConflictModal;
    /// <summary>
    /// The UnityAction argument is the work to run once the user confirms; the helper passes its
    /// own continuation here.
    /// </summary>
    public readonly UnityAction<UnityAction> ShowLinkExistingCredentialConfirmationModal;
    public readonly UnityAction<UnityAction> ShowSignInToOtherAccountConfirmationModal;
    public readonly UnityAction ShowSignOutFromOneAccountErrorModal;
    /// <summary>
    /// The string argument is the credential type that failed, for example "facebook" or
    /// "game_center".
    /// </summary>
    public readonly UnityAction<string> ShowGenericAuthErrorModal;
    public readonly UnityAction ShowSignInSuccessModal;
    public readonly UnityAction ShowLinkCredentialExistingSuccessModal;
    public readonly UnityAction ShowSignOutSuccessModal;
    public readonly UnityAction ShowAuthProcessingModal;
    public readonly UnityAction HideProcessingModal;
    public readonly UnityAction ShowLocalGamePlatformDoesNotMatchAuthErrorModal;
    public readonly UnityAction ShowFacebookAccountDoesNotMatchAuthErrorModal;
    /// <summary>
    /// The string argument is the credential type whose sign-in was cancelled.
    /// </summary>
    public readonly UnityAction<string> ShowSignInCancelledModal;
    public readonly UnityAction ShowGameCenterAuthFailedModal;
    public readonly UnityAction ShowSignOutProcessingModal;
    public readonly UnityAction ShowSignOutConnectionErrorModal;

    public AuthenticationModalActions(UnityAction<CredentialLinkManager.LinkCredentialConflictData, AuthConflictModalActions> showAuthConflictModal,
                                      UnityAction<UnityAction> showLinkExistingCredentialConfirmationModal,
                                      UnityAction<UnityAction> showSignInToOtherAccountConfirmationModal,
                                      UnityAction showSignOutFromOneAccountErrorModal,
                                      UnityAction<string> showGenericAuthErrorModal,
                                      UnityAction showSignInSuccessModal,
                                      UnityAction showLinkCredentialExistingSuccessModal,
                                      UnityAction showSignOutSuccessModal,
                                      UnityAction showAuthProcessingModal,
                                      UnityAction hideProcessingModal,
                                      UnityAction showLocalGamePlatformDoesNotMatchAuthErrorModal,
                                      UnityAction showFacebookAccountDoesNotMatchAuthErrorModal,
                                      UnityAction<string> showSignInCancelledModal,
                                      UnityAction showGameCenterAuthFailedModal,
                                      UnityAction showSignOutProcessingModal,
                                      UnityAction showSignOutConnectionErrorModal) {
        ShowAuthConflictModal = showAuthConflictModal;
        ShowLinkExistingCredentialConfirmationModal = showLinkExistingCredentialConfirmationModal;
        ShowSignInToOtherAccountConfirmationModal = showSignInToOtherAccountConfirmationModal;
        ShowSignOutFromOneAccountErrorModal = showSignOutFromOneAccountErrorModal;
        ShowGenericAuthErrorModal = showGenericAuthErrorModal;
        ShowSignInSuccessModal = showSignInSuccessModal;
        ShowLinkCredentialExistingSuccessModal = showLinkCredentialExistingSuccessModal;
        ShowSignOutSuccessModal = showSignOutSuccessModal;
        ShowAuthProcessingModal = showAuthProcessingModal;
        HideProcessingModal = hideProcessingModal;
        ShowLocalGamePlatformDoesNotMatchAuthErrorModal = showLocalGamePlatformDoesNotMatchAuthErrorModal;
        ShowFacebookAccountDoesNotMatchAuthErrorModal = showFacebookAccountDoesNotMatchAuthErrorModal;
        ShowSignInCancelledModal = showSignInCancelledModal;
        ShowGameCenterAuthFailedModal = showGameCenterAuthFailedModal;
        ShowSignOutProcessingModal = showSignOutProcessingModal;
        ShowSignOutConnectionErrorModal = showSignOutConnectionErrorModal;
    }
}

/// <summary>
/// The entry points only start asynchronous work and return at once; results reach the caller later
/// through the modal callbacks and the onSuccess and onFailure actions.
/// </summary>
public static class StandaloneAuthenticationHelper {
  // platform specific constant used to fetch your Play Games credential type
  public static string GetDeviceGamePlatformCredentialType() {
    // Google Play
    return "play_games";
  }

  /// <summary>
  /// Both failure results log a logout failure and show an error modal but leave local credentials
  /// untouched. Only the remaining result signs out locally and calls onSuccess.
  /// </summary>
  public static void  SignOutOfAccount(string credentialType, AuthenticationModalActions modalActions, UnityAction onSuccess) {
    modalActions.ShowSignOutProcessingModal();
    CredentialLinkManager.UnlinkCredential(credentialType, (resultType) => {
      modalActions.HideProcessingModal();
      // FailureToSend means the request never reached the server, so the connection-error modal is
      // shown instead of the server-error modal.
      if (resultType == CredentialLinkManager.UnlinkCredentialResultType.FailureToSend) {
        JeopardyLogger.LogoutFailure(credentialType);
        modalActions.ShowSignOutConnectionErrorModal();
      } else if (resultType == CredentialLinkManager.UnlinkCredentialResultType.FailureFromServer) {
        JeopardyLogger.LogoutFailure(credentialType);
        modalActions.ShowSignOutFromOneAccountErrorModal();
      } else {
        // A Facebook sign-out also ends the local Facebook session before the credential is
        // removed from the store.
        if (credentialType == "facebook") {
          AuthenticationStore.LogOutOfLocalFacebook();
        }
        JeopardyLogger.LogoutSuccess(credentialType);
        AuthenticationStore.SignOutOfAccount(credentialType);
        modalActions.ShowSignOutSuccessModal();
        onSuccess.SafeInvoke();
      }
    });
  }

  /// <summary>
  /// Shows the processing modal first; the chosen flow hides it when the link result arrives.
  /// Unknown credential types fail immediately with the generic error modal and onFailure.
  /// </summary>
  public static void SignInToAccount(string credentialType, AuthenticationModalActions modalActions, UnityAction<string> transitionToScene, UnityAction onSuccess = null, UnityAction onFailure = null) {
    modalActions.ShowAuthProcessingModal();
    if (credentialType == "facebook") {
      // The Facebook flow's onSuccess is wrapped so the connected flag is recorded before the
      // caller's onSuccess runs.
      SignInToFacebookStandalone(modalActions, transitionToScene, () => {
        IncentivizedFacebookConnectManager.RecordFbConnected(true);
        onSuccess.SafeInvoke();
      }, onFailure);
    }
    else if (credentialType == "game_center" || credentialType == "play_games") {
      SignInToGamePlatformStandalone(credentialType, modalActions, transitionToScene, onSuccess, onFailure);
    }
    else {
      modalActions.ShowGenericAuthErrorModal(credentialType);
      onFailure.SafeInvoke();
    }
  }

  /// <summary>
  /// Cancelled and Failure auth results stop the flow before any linking is attempted. A successful
  /// auth is linked to the current account, and the link result decides between success, failure
  /// and the conflict modal.
  /// </summary>
  private static void SignInToGamePlatformStandalone(string credentialType, AuthenticationModalActions modalActions, UnityAction<string> transitionToScene, UnityAction onSuccess, UnityAction onFailure = null) {
    if (credentialType == "game_center")
    {
      // Game Center only: if auth does not finish within the configured limit, the timeout logs a
      // login failure and shows the Game Center failure modal. The timeout is registered under a
      // fixed key so the auth callback can cancel it.
      TimeoutHelper.Instance.RegisterTimeout("GameCenterAuthStandalone", TimeoutHelper.TIMEOUT_GAME_PLATFORM_AUTH, () => {
        JeopardyLogger.LoginFailure(credentialType);
        modalActions.ShowGameCenterAuthFailedModal();
      });
    }

    AuthenticationStore.AuthenticateGamePlatformStandalone((authResult) => {
      if (authResult.AuthResultType == AuthenticateStandaloneResult.ResultType.Cancelled) {
        modalActions.ShowSignInCancelledModal(credentialType);
        onFailure.SafeInvoke();
        return;
      }
      
      if (authResult.AuthResultType == AuthenticateStandaloneResult.ResultType.Failure) {
        JeopardyLogger.LoginFailure(credentialType);
        modalActions.ShowGenericAuthErrorModal(credentialType);
        onFailure.SafeInvoke();
        return;
      }

      // The timeout is unregistered only once auth has neither been cancelled nor failed, just
      // before linking starts.
      if (credentialType == "game_center")
      {
        TimeoutHelper.Instance.UnregisterTimeout("GameCenterAuthStandalone");
      }
      
      // Links the platform's credential id and parameters to the current account; the callback
      // result decides which branch runs.
      CredentialLinkManager.LinkCredential(credentialType, authResult.CredentialId, authResult.CredentialParams, (result) => {
        modalActions.HideProcessingModal();
        switch (result.Type) {
          // The credential is stored locally before the name and avatar are fetched, and onSuccess
          // runs last.
          case CredentialLinkManager.LinkCredentialResult.ResultType.Success:
              AuthenticationStore.AddCredentialStandalone(credentialType, authResult.CredentialId);
              FetchUserNameAndAvatar(credentialType);
              JeopardyLogger.LoginSuccess(credentialType);
              modalActions.ShowSignInSuccessModal();
              onSuccess.SafeInvoke();
              break;
          case CredentialLinkManager.LinkCredentialResult.ResultType.Failure:
              JeopardyLogger.LoginFailure(credentialType);
              modalActions.ShowGenericAuthErrorModal(credentialType);
              onFailure.SafeInvoke();
              break;
          case CredentialLinkManager.LinkCredentialResult.ResultType.Conflict:
              // A conflict passes onSuccess as the action to run after the user links the existing
              // credential; onFailure is not passed on.
              ShowAuthConflictModal(result.ConflictUser, credentialType, authResult.CredentialId, modalActions, transitionToScene, onSuccess);
              break;
          }
      });
    });
  }

  /// <summary>
  /// Follows the same steps as the game-platform flow, fixed to "facebook" and without a timeout. A
  /// link failure also logs out of the local Facebook session, and a link success also fetches the
  /// friends count for logging.
  /// </summary>
  private static void SignInToFacebookStandalone(AuthenticationModalActions modalActions, UnityAction<string> transitionToScene, UnityAction onSuccess, UnityAction onFailure = null) {
    AuthenticationStore.AuthenticateFacebookStandalone((authResult) => {
      if (authResult.AuthResultType == AuthenticateStandaloneResult.ResultType.Cancelled) {
        modalActions.ShowSignInCancelledModal("facebook");
        onFailure.SafeInvoke();
        return;
      }

      if (authResult.AuthResultType == AuthenticateStandaloneResult.ResultType.Failure) {
        JeopardyLogger.LoginFailure("facebook");
        modalActions.ShowGenericAuthErrorModal("facebook");
        onFailure.SafeInvoke();
        return;
      }

      CredentialLinkManager.LinkCredential("facebook", authResult.CredentialId, authResult.CredentialParams, (result) => {
        modalActions.HideProcessingModal();
        switch (result.Type) {
          case CredentialLinkManager.LinkCredentialResult.ResultType.Success:
              AuthenticationStore.AddCredentialStandalone("facebook", authResult.CredentialId);
              modalActions.ShowSignInSuccessModal();
              FetchUserNameAndAvatar("facebook");
              JeopardyLogger.LoginSuccess("facebook");
              // The friends-count error callback ignores its message, so a failed fetch has no
              // effect on sign-in.
              AuthenticatedUserSocialDataManager.FetchFbFriendsCount(JeopardyLogger.FacebookFriendsCountLog, (errorMsg) => {}, null);
              onSuccess.SafeInvoke();
              break;
          case CredentialLinkManager.LinkCredentialResult.ResultType.Failure:
              AuthenticationStore.LogOutOfLocalFacebook();
              JeopardyLogger.LoginFailure("facebook");
              modalActions.ShowGenericAuthErrorModal("facebook");
              onFailure.SafeInvoke();
              break;
          case CredentialLinkManager.LinkCredentialResult.ResultType.Conflict:
              ShowAuthConflictModal(result.ConflictUser, "facebook", authResult.CredentialId, modalActions, transitionToScene, onSuccess);
              break;
          default:
            break;
        }
      });
    });
  }

  /// <summary>
  /// The best avatar is set for every credential type. The display name comes from the matching
  /// platform only for the three known types; other types get the avatar step alone.
  /// </summary>
  private static void FetchUserNameAndAvatar(string credentialType) {
    AuthenticationStore.SetBestAvatar();
    if (credentialType == "facebook") {
      AuthenticatedUserSocialDataManager.FetchAndStoreFbNameAndId();
    }
    else if (credentialType == "play_games") {
      AuthenticatedUserSocialDataManager.SetupUserNameFromGooglePlay();
    }
    else if (credentialType == "game_center") {
      AuthenticatedUserSocialDataManager.SetupUserNameFromGameCenter();
    }
  }

  /// <summary>
  /// Each closure captures the credential id and the conflicting account's name and API token, so
  /// either choice can act later without further lookups.
  /// </summary>
  private static void ShowAuthConflictModal(CredentialLinkManager.CredentialConflictLinkedUser conflictUser, string credentialType, string credentialId, AuthenticationModalActions modalActions, UnityAction<string> transitionToScene, UnityAction onLinkExistingResolution) {
    modalActions.ShowAuthConflictModal(
      conflictUser.ConflictData,
      new AuthConflictModalActions(
        () => {
          LinkExistingCredential(credentialType, credentialId, conflictUser.ConflictData.Name, conflictUser.ConflictData.ApiToken, modalActions, onLinkExistingResolution);
        },
        () => {
          // Local data is uploaded as soon as the user picks the other account, before the
          // confirmation modal is shown.
          RemoteDataStore.UploadData();
          SignInToOtherAccount(credentialType, credentialId, conflictUser.ConflictData.Name, conflictUser.ConflictData.ApiToken, modalActions, transitionToScene);
        }));
  }

  /// <summary>
  /// On confirmation, the store switches to the conflicting account using its token, and the app
  /// moves to the "Splash" scene so the new account is loaded.
  /// </summary>
  private static void SignInToOtherAccount(string credentialType, string credentialId, string playerName, string conflictUserToken, AuthenticationModalActions modalActions, UnityAction<string> transitionToScene) {
    modalActions.ShowSignInToOtherAccountConfirmationModal(
      () => {
        AuthenticationStore.SignInToOtherAccount(credentialType, credentialId, playerName, conflictUserToken);
        transitionToScene("Splash");
      });
  }

  /// <summary>
  /// Runs only after the user confirms. The credential is then linked using the conflicting
  /// account's token. A failed link shows the generic error and calls no callback; a successful
  /// link stores the credential with the player name, shows the success modal, refreshes name and
  /// avatar, and calls onSuccess.
  /// </summary>
  private static void LinkExistingCredential(string credentialType, string credentialId, string playerName, string conflictUserToken, AuthenticationModalActions modalActions, UnityAction onSuccess) {
    modalActions.ShowLinkExistingCredentialConfirmationModal(
      () => {
        CredentialLinkManager.LinkCredentialExisting(credentialType, conflictUserToken, (success) => {
          if (!success) {
            modalActions.ShowGenericAuthErrorModal(credentialType);
            return;
          }

          // Update User Data
          AuthenticationStore.AddCredentialStandalone(credentialType, credentialId, playerName);
          modalActions.ShowLinkCredentialExistingSuccessModal();
          FetchUserNameAndAvatar(credentialType);
          
          onSuccess.SafeInvoke();
        });
      });
  }
}
