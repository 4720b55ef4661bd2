/*
 * Presents the modals of the account-authentication flow. The AuthModalActions property bundles
 * sixteen private methods into an AuthenticationModalActions object, and outside code calls them
 * as authentication events happen. The account-conflict modal is the only one this component opens
 * itself, through modalView and an AnimatedModal wrapper built in Start. Every other modal goes
 * through the ICommonModalOwner passed to Init, so Init has to run before any of those actions
 * fire. When the user confirms in a confirmation modal, the conflict modal is force-closed before
 * the caller's continuation runs. The connection-error and sign-in-cancelled paths close any
 * processing modal before they show their message.
 */
using UnityEngine;
using UnityEngine.Events;

public class AuthConflictFlow : MonoBehaviour
{
  [SerializeField]
  private NewModalView modalView;

  [SerializeField]
  private AuthConflictModal authConflictModal;

  /// <summary>
  /// Each read builds a new AuthenticationModalActions, and the arguments bind by position to its
  /// constructor. Several of these methods share a no-argument signature, so swapping two of them
  /// may still compile and then show the wrong modal for an event.
  /// </summary>
  public AuthenticationModalActions AuthModalActions
  {
    get
    {
      return new AuthenticationModalActions(
        ShowAuthConflictModal,
        ShowLinkExistingCredentialConfirmationModal,
        ShowSignInToOtherAccountConfirmationModal,
        ShowSignOutFromOneAccountErrorModal,
        ShowGenericConnectionErrorModal,
        ShowSignInSuccessModal,
        ShowLinkCredentialExistingSuccessModal,
        ShowSignOutSuccessModal,
        ShowAuthProcessingModal,
        HideProcessingModal,
        ShowLocalGamePlatformDoesNotMatchAuthErrorModal,
        ShowFacebookAccountDoesNotMatchAuthErrorModal,
        ShowSignInCancelledModal,
        ShowGameCenterAuthFailedModal,
        ShowSignOutProcessingModal,
        ShowSignOutConnectionErrorModal);
    }
  }

  /// <summary>
  /// Set only by Init and null until then. Every modal except the conflict modal goes through it.
  /// </summary>
  private ICommonModalOwner modalOwner;

  /// <summary>
  /// Null until Start runs, so the conflict modal and the two confirmation callbacks that
  /// force-close it depend on Start having already run.
  /// </summary>
  private IModal wrappedAuthConflictModal;

  public void Init(ICommonModalOwner modalOwner)
  {
    this.modalOwner = modalOwner;
  }

  void Start()
  {
    // The same AuthConflictModal component is passed as both constructor arguments of the animated
    // wrapper.
    wrappedAuthConflictModal = new AnimatedModal(authConflictModal, authConflictModal);
  }

  /// <summary>
  /// Combines the current user with the conflict data, logs that the modal appeared, and wires the
  /// close, keep-current and keep-other callbacks before opening, so the modal has its data when
  /// shown. The two choice delegates only log and forward to conflictActions; they do not close the
  /// conflict modal themselves.
  /// </summary>
  private void ShowAuthConflictModal(CredentialLinkManager.LinkCredentialConflictData conflictData, AuthConflictModalActions conflictActions)
  {
    AuthConflictData data = new AuthConflictData(Valrovan.Instance.User, conflictData);
    JeopardyLogger.AccountConflictModalAppeared();
    authConflictModal.Initialize(data,
      CreateCloseAction(wrappedAuthConflictModal),
      delegate {
        JeopardyLogger.AccountConflictModalKeepCurrent();
        conflictActions.KeepCurrentAccount();
      },
      delegate {
        JeopardyLogger.AccountConflictModalKeepOther();
        conflictActions.SignInToOtherAccount();
      });
    Open(wrappedAuthConflictModal);
  }

  private void ShowLinkExistingCredentialConfirmationModal(UnityAction onConfirm)
  {
    ModalData modalData = new ModalDataBuilder()
      .Title("settings_auth.link_credential_existing_confirmation.title")
      .Description("settings_auth.link_credential_existing_confirmation.body")
      .ActionButtonText("confirm")
      .Build();

    // The callback logs the choice either way. Only when confirmed is true does it force-close the
    // conflict modal and then run onConfirm. On false the conflict modal stays open under the
    // closed confirmation.
    modalOwner.ShowConfirmationModal(modalData, delegate(bool confirmed)
      {
        JeopardyLogger.AccountConflictModalConfirmation(confirmed);
        if (confirmed)
        {
          modalView.ForceClose(wrappedAuthConflictModal);
          onConfirm();
        }
      });
  }

  /// <summary>
  /// Same confirm flow as the link-existing confirmation, differing only in its title and body
  /// keys.
  /// </summary>
  private void ShowSignInToOtherAccountConfirmationModal(UnityAction onConfirm)
  {
    ModalData modalData = new ModalDataBuilder()
      .Title("settings_auth.sign_in_to_other_account.title")
      .Description("settings_auth.sign_in_to_other_account.body")
      .ActionButtonText("confirm")
      .Build();

    modalOwner.ShowConfirmationModal(modalData, delegate(bool confirmed)
      {
        JeopardyLogger.AccountConflictModalConfirmation(confirmed);
        if (confirmed)
        {
          modalView.ForceClose(wrappedAuthConflictModal);
          onConfirm();
        }
      });
  }

  private void ShowSignOutFromOneAccountErrorModal()
  {
    ModalData modalData = new ModalDataBuilder()
        .Title("settings_auth.sign_out_error_one_account.title")
        .Description("settings_auth.sign_out_error_one_account.body")
        .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
        .Build();

    ShowInformationModal(modalData);
  }

  private void ShowSignInSuccessModal()
  {
    ModalData modalData = new ModalDataBuilder()
        .Title("settings_auth.sign_in_success.title")
        .Description("settings_auth.sign_in_success.body")
        .ValrovanEmotion(ValrovanEmotion.Preaching)
        .Build();

    ShowInformationModal(modalData);
  }

  private void ShowLinkCredentialExistingSuccessModal()
  {
    ModalData modalData = new ModalDataBuilder()
        .Title("settings_auth.link_credential_existing_success.title")
        .Description("settings_auth.link_credential_existing_success.body")
        .ValrovanEmotion(ValrovanEmotion.Preaching)
        .Build();

    ShowInformationModal(modalData);
  }

  private void ShowSignOutSuccessModal()
  {
    ModalData modalData = new ModalDataBuilder()
        .Title("settings_auth.sign_out_success.title")
        .Description("settings_auth.sign_out_success.body")
        .ValrovanEmotion(ValrovanEmotion.Preaching)
        .Build();

    ShowInformationModal(modalData);
  }

  /// <summary>
  /// Only the exact string "game_center" selects the game_center title key; any other value,
  /// including null, uses the general connection-problems key. No description is set, so the modal
  /// carries only a title.
  /// </summary>
  private void ShowGenericConnectionErrorModal(string credentialType)
  {
    ModalData modalData = new ModalDataBuilder()
        .Title(credentialType == "game_center" ? "auth.connection_problems.game_center" :
          "auth.connection_problems")
        .ValrovanEmotion(ValrovanEmotion.OhWell)
        .Build();

    ShowConnectionErrorModal(modalData);
  }

  private void ShowLocalGamePlatformDoesNotMatchAuthErrorModal()
  {
    // The device's platform credential type is translated once and passed as the parameter of both
    // the title and body keys, so both name the same platform.
    string localGamePlatformCredentialTranslated = AuthState.GetTranslationForCredentialType(StandaloneAuthenticationHelper.GetDeviceGamePlatformCredentialType());
    ModalData modalData = new ModalDataBuilder()
        .Title(new Translateable("auth.local_game_platform_does_not_match_error.title", localGamePlatformCredentialTranslated))
        .Description(new Translateable("auth.local_game_platform_does_not_match_error.body", localGamePlatformCredentialTranslated))
        .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
        .Build();

    ShowInformationModal(modalData);
  }

  private void ShowFacebookAccountDoesNotMatchAuthErrorModal()
  {
    ModalData modalData = new ModalDataBuilder()
        .Title("auth.facebook_account_does_not_match_error.title")
        .Description("auth.facebook_account_does_not_match_error.body")
        .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
        .Build();

    ShowInformationModal(modalData);
  }

  private void ShowSignInCancelledModal(string credentialType)
  {
    // Closes any processing modal first, so the cancellation message is not shown over it.
    HideProcessingModal();

    string credentialTranslated = AuthState.GetTranslationForCredentialType(credentialType);
    ModalData modalData = new ModalDataBuilder()
        .Title(new Translateable("settings_auth.sign_in_cancelled.title", credentialTranslated))
        .Description(new Translateable("settings_auth.sign_in_cancelled.body", credentialTranslated))
        .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
        .Build();

    ShowInformationModal(modalData);
  }

  private void ShowGameCenterAuthFailedModal()
  {
    ModalData modalData = new ModalDataBuilder()
        .Title("auth.game_center_sign_in_failed.title")
        .Description("auth.game_center_sign_in_failed.body")
        .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
        .CallOnUpdate(delegate
          {
            if (!AuthenticationStore.AuthenticatedWithGameCenter)
            {
              return;
            }

            modalOwner.CloseInformationModal();
          })
        .Build();

    ShowInformationModal(modalData);
  }

  /// <summary>
  /// Single route for all information modals to the modal owner.
  /// </summary>
  private void ShowInformationModal(ModalData modalData)
  {
    modalOwner.ShowInformationModal(modalData);
  }

  private void ShowAuthProcessingModal()
  {
    // Both processing modals use the same emotion and differ only in their text key.
    modalOwner.ShowProcessingModal("splash.authenticating", ValrovanEmotion.Accuse);
  }

  private void ShowSignOutProcessingModal()
  {
    modalOwner.ShowProcessingModal("auth.signing_out", ValrovanEmotion.Accuse);
  }

  private void ShowSignOutConnectionErrorModal()
  {
    ModalData modalData = new ModalDataBuilder()
      .Title("auth.sign_out_while_offline_error")
      .ValrovanEmotion(ValrovanEmotion.OhWell)
      .Build();
    ShowConnectionErrorModal(modalData);
  }

  private void ShowConnectionErrorModal(ModalData modalData)
  {
    // The processing modal is closed before the error is shown, so both connection-error paths
    // replace it.
    HideProcessingModal();
    modalOwner.ShowConnectionErrorModal(modalData);
  }

  private void HideProcessingModal()
  {
    modalOwner.CloseProcessingModal();
  }

  private void Open(IModal modal)
  {
    modalView.Open(modal);
  }

  /// <summary>
  /// Closing is built by ModalCloseActionFactory for this modalView and the given wrapped modal;
  /// doAfter defaults to null, which is how the conflict modal uses it.
  /// </summary>
  private IModalCloseAction CreateCloseAction(IModal wrappedModalToClose, UnityAction doAfter = null)
  {
    return ModalCloseActionFactory.CreateCloseAction(modalView, wrappedModalToClose, doAfter);
  }
}
