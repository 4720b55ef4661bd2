/*
 * Works out the player's Facebook login state and binds a button to match it. GetAuthStatus
 * reduces three AuthenticationStore checks to one of three states. SetUpSignInOrAuthorizeButton
 * uses that state to bind either a sign-in action or an authorize action, or, when fully
 * authorized, runs ifAuthWorked at once without touching the button. The authorize path runs
 * Facebook authentication again and accepts it only when the returned credential matches the
 * stored Facebook id; on a mismatch it logs out of the local Facebook session.
 * SetUpInviteFriendsButton opens a Facebook app invite using links taken from settings.
 */
using System;
using Facebook.Unity;
using UnityEngine.Events;

namespace View {
  public static class FacebookHelper {
    public static FacebookAuthStatus GetAuthStatus() {
      bool authenticatedWithFacebook = AuthenticationStore.AuthenticatedWithFacebook;
      bool loggedInWithFacebook = AuthenticationStore.LoggedInWithFacebook;
      bool validatePermissions = AuthenticationStore.ValidateFacebookPermissions();

      // All three checks must pass; authenticated but not logged in locally, or with failed
      // permissions, gives AuthorizedOnOtherDevice, and not authenticated gives NotAuthorized
      // whatever the other two say.
      if (loggedInWithFacebook && authenticatedWithFacebook && validatePermissions) {
        return FacebookAuthStatus.FullyAuthorized;
      }

      if (authenticatedWithFacebook) {
        return FacebookAuthStatus.AuthorizedOnOtherDevice;
      }

      return FacebookAuthStatus.NotAuthorized;
    }

    public static void SetUpSignInOrAuthorizeButton(JButton button, AuthenticationModalActions authModalActions,
        UnityAction<string> transitionToScene, UnityAction ifAuthWorked, UnityAction onSetUpForAuthorize = null,
        UnityAction onSetUpForSignIn = null) {
      switch (GetAuthStatus()) {
        case FacebookAuthStatus.NotAuthorized:
          // The optional hook for each branch runs before the button is bound.
          onSetUpForSignIn.SafeInvoke();
          SetUpSignInButton(button, authModalActions, transitionToScene, ifAuthWorked);
          break;
        case FacebookAuthStatus.AuthorizedOnOtherDevice:
          onSetUpForAuthorize.SafeInvoke();
          SetUpAuthorizeButton(button, authModalActions, ifAuthWorked);
          break;
        case FacebookAuthStatus.FullyAuthorized:
          // ifAuthWorked is invoked directly here, so on this path it must not be null or the call
          // throws.
          ifAuthWorked();
          break;
      }
    }

    public static void SetUpSignInButton(JButton button, AuthenticationModalActions authModalActions,
        UnityAction<string> transitionToScene, UnityAction ifAuthWorked) {
      button.SetAction(() =>
          StandaloneAuthenticationHelper.SignInToAccount("facebook", authModalActions, transitionToScene, ifAuthWorked));
    }

    public static void SetUpAuthorizeButton(JButton button, AuthenticationModalActions authModalActions,
        UnityAction ifAuthWorked) {
      button.SetAction(() => {
        AuthenticationStore.AuthenticateFacebookStandalone((authResult) => {
          // Checked in order: cancelled, failed, then id mismatch; only a result that passes all
          // three reaches ifAuthWorked.
          if (authResult.AuthResultType == AuthenticateStandaloneResult.ResultType.Cancelled) {
            authModalActions.ShowSignInCancelledModal("facebook");
          } else if (authResult.AuthResultType == AuthenticateStandaloneResult.ResultType.Failure) {
            authModalActions.ShowGenericAuthErrorModal("facebook");
          } else if (!AuthenticationStore.ValidateFacebookIdMatchesAuth(authResult.CredentialId)) {
            // Logs out of the local Facebook session before showing the mismatch error, so the
            // session for the other account is not kept.
            AuthenticationStore.LogOutOfLocalFacebook();
            authModalActions.ShowFacebookAccountDoesNotMatchAuthErrorModal();
          } else {
            ifAuthWorked.SafeInvoke();
          }
        });
      });
    }

    public static void SetUpInviteFriendsButton(JButton button) {
      button.SetAction(() => {
        // The Uri constructor throws if either setting is missing or is not a valid absolute URI.
        FB.Mobile.AppInvite(new Uri(SettingsStore.GetString("facebook_app_invite_link")),
            new Uri(SettingsStore.GetString("facebook_app_invite_img_link")));
      });
    }
  }
}
