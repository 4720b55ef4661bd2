/*
 * Drives the settings screen: help buttons, music and sound switches, account sign-in buttons, and
 * a reset-user button revealed only by a run of quick taps. Initialize must run once before
 * Refresh. It wires the help buttons and switches, stores the callbacks and creates the Facebook
 * button that Refresh configures. Refresh restores the switches from persisted audio settings,
 * hides the reset control, restarts the tap count and rebuilds the sign-in buttons. Sign-in and
 * sign-out pass SetUpAuthButtons as their completion callback, so the buttons redraw for the new
 * state.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace View
{

  public class SettingsView : MonoBehaviour
  {

    #region Accessors

    [SerializeField] private JButton helpshiftFAQsButton;
    [SerializeField] private JButton helpshiftContactUsButton;
    [SerializeField] private JButton revealResetUserButton;
    [SerializeField] private JButton resetUserButton;
    [SerializeField] private GameObject resetUserButtonContainer;

    [SerializeField] private JSwitch musicSwitch;
    [SerializeField] private JSwitch sfxSwitch;
    [SerializeField] private GameObject musicOnText;

    [SerializeField] private PrefabInstantiator facebookSignInButtonPrefabber;

    [SerializeField] private Sprite genericButtonBackground;
    [SerializeField] private Sprite signedInButtonBackground;
    [SerializeField] private JButton gamePlatformAuthButton;
    [SerializeField] private Image gamePlatformAuthButtonBg;
    [SerializeField] private GameObject googlePlayIcon;
    [SerializeField] private GameObject gameCenterIcon;
    [SerializeField] private Text gamePlatformAuthText;

    /// <summary>
    /// Longest gap in seconds allowed between reveal taps; a longer gap starts the count over.
    /// </summary>
    [SerializeField] private float thresholdBetweenTaps;
    /// <summary>
    /// The reveal happens when the count equals this value; later taps are ignored once the button
    /// is revealed.
    /// </summary>
    [SerializeField] private int tapsToShowResetUserButton;
    private bool resetUserButtonRevealed;
    private int revealResetButtonTaps;
    /// <summary>
    /// Null until the first tap after a reset, so that tap measures no gap.
    /// </summary>
    private DateTime? revealResetButtonLastTapped;

    private UnityEngine.Events.UnityAction showModalFlowForResetUser;
    private UnityEngine.Events.UnityAction<string> transitionToScene;

    private FacebookSignInButton facebookSignInButton;
    private AuthenticationModalActions authModalActions;

    #endregion


    #region Initialization

    public void Initialize(
      UnityEngine.Events.UnityAction showHelpshiftFAQs,
      UnityEngine.Events.UnityAction showHelpshiftConversation,
      UnityEngine.Events.UnityAction<bool> musicSwitchAction,
      UnityEngine.Events.UnityAction<bool> sfxSwitchAction,
      UnityEngine.Events.UnityAction showModalFlowForResetUser,
      UnityEngine.Events.UnityAction<string> transitionToScene,
      AuthenticationModalActions authModalActions
    )
    {
      helpshiftFAQsButton.SetAction(showHelpshiftFAQs);
      helpshiftContactUsButton.SetAction(showHelpshiftConversation);

      musicSwitch.Initialize(
        isOn => { musicOnText.SetActive(isOn); musicSwitchAction(isOn); }
      );

      sfxSwitch.Initialize(sfxSwitchAction);

      this.showModalFlowForResetUser = showModalFlowForResetUser;
      this.transitionToScene = transitionToScene;
      this.authModalActions = authModalActions;

      facebookSignInButton = facebookSignInButtonPrefabber.Instantiate<FacebookSignInButton>();
    }

    public void Refresh(UnityEngine.Events.UnityAction onReset)
    {
      ResetRevealTapCount();
      revealResetUserButton.SetAction(() => RevealResetButtonAction());
      // onReset is invoked before the reset-user modal flow starts.
      resetUserButton.SetAction(() =>
      {
        onReset();
        showModalFlowForResetUser();
      });

      // A missing stored mute setting means on, and a stored true means off.
      bool musicOn = PersistentAudioSettings.MusicMuted.HasValue ? !PersistentAudioSettings.MusicMuted.Value : true;
      bool sfxOn = PersistentAudioSettings.MixerMuted.HasValue ? !PersistentAudioSettings.MixerMuted.Value : true;

      musicOnText.SetActive(musicOn);
      musicSwitch.SetIsOn(musicOn);

      sfxSwitch.SetIsOn(sfxOn);

      resetUserButtonContainer.SetActive(false);

      SetUpAuthButtons();
    }

    private void SetUpAuthButtons()
    {
      var isLoggedIn = AuthenticationStore.AuthenticatedWithFacebook;
      facebookSignInButton.SetBackground(isLoggedIn);
      facebookSignInButton.SetText(isLoggedIn ? "settings_auth.sign_out" : "settings_auth.sign_in");
      facebookSignInButton.SetRewardStateForIncentivizedConnect();
      if (isLoggedIn)
      {
        facebookSignInButton.SetAction(() =>
        {
          JeopardyLogger.FbLogoutButtonClickSettings();
          SignOutOfAccount("facebook");
        });
      }
      else
      {
        facebookSignInButton.SetAction(() =>
        {
          JeopardyLogger.FbLoginButtonClickSettings();
          SignInToAccount("facebook");
        });
      }

      var deviceGamePlatform = StandaloneAuthenticationHelper.GetDeviceGamePlatformCredentialType();
      var isAuthenticatedWithGamePlatform = AuthenticationStore.CredentialTypes.Contains(deviceGamePlatform);

      // A null or empty type means the device has no game platform, so the button is hidden.
      if (string.IsNullOrEmpty(deviceGamePlatform))
      {
        gamePlatformAuthButton.gameObject.SetActive(false);
      }
      else
      {
        gamePlatformAuthButton.gameObject.SetActive(true);
        googlePlayIcon.SetActive(deviceGamePlatform == "play_games");
        gameCenterIcon.SetActive(deviceGamePlatform == "game_center");
        gamePlatformAuthButtonBg.sprite = isAuthenticatedWithGamePlatform ? signedInButtonBackground : genericButtonBackground;
        gamePlatformAuthText.text = isAuthenticatedWithGamePlatform ? TranslationStore.GetTranslation("settings_auth.sign_out") : TranslationStore.GetTranslation("settings_auth.sign_in");
        if (isAuthenticatedWithGamePlatform)
        {
          gamePlatformAuthButton.SetAction(() =>
          {
            // Any platform other than Game Center is logged as Google Play.
            if (deviceGamePlatform == "game_center") { JeopardyLogger.GameCenterLogoutButtonClickSettings(); }
            else { JeopardyLogger.GooglePlayLogoutButtonClickSettings(); }

            SignOutOfAccount(deviceGamePlatform);
          });
        }
        else
        {
          gamePlatformAuthButton.SetAction(() =>
          {
            if (deviceGamePlatform == "game_center") { JeopardyLogger.GameCenterLoginButtonClickSettings(); }
            else { JeopardyLogger.GooglePlayLoginButtonClickSettings(); }

            SignInToAccount(deviceGamePlatform);
          });
        }
      }
    }

    private void SignOutOfAccount(string credentialType)
    {
      StandaloneAuthenticationHelper.SignOutOfAccount(credentialType, authModalActions, SetUpAuthButtons);
    }

    private void SignInToAccount(string credentialType)
    {
      StandaloneAuthenticationHelper.SignInToAccount(credentialType, authModalActions, transitionToScene, SetUpAuthButtons);
    }

    #endregion


    #region Instance Methods

    private void ResetRevealTapCount()
    {
      resetUserButtonRevealed = false;
      revealResetButtonTaps = 0;
      revealResetButtonLastTapped = null;
    }

    private void RevealResetButtonAction()
    {
      if (resetUserButtonRevealed) return;

      if (revealResetButtonLastTapped != null)
      {
        // Example with thresholdBetweenTaps 1 and tapsToShowResetUserButton 5: four taps half a
        // second apart reach 4. A 2-second pause then resets the count, and that tap counts as 1,
        // so four more quick taps are needed.
        var elapsedSeconds = (DateTime.Now - revealResetButtonLastTapped.Value).TotalSeconds;
        if (elapsedSeconds > thresholdBetweenTaps)
        {
          ResetRevealTapCount();
        }
      }

      revealResetButtonTaps++;
      revealResetButtonLastTapped = DateTime.Now;

      if (revealResetButtonTaps == tapsToShowResetUserButton)
      {
        resetUserButtonRevealed = true;
        resetUserButtonContainer.gameObject.SetActive(true);
      }
    }

    #endregion

  }

}
