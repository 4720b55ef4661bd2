/*
 * Builds and shows the splash screen's dialogs (confirmations, information notices, connection
 * errors and customer support) through one shared modal view. Start wraps each serialized modal
 * component in an AnimatedModal and hands this object to the clear-data flow, so the Show methods
 * must not run before Start, or they would pass null wrappers to the modal view. Each Show method
 * fills in ModalData, initializes the raw modal with close actions that dismiss its wrapper and
 * then run a follow-up callback, and opens the wrapper. Back-button closes and forced closes also
 * go through the modal view.
 */
using UnityEngine;
using UnityEngine.Events;

public class SplashModals : MonoBehaviour, IClearDataSupportModalOwner
{
    /// <summary>
    /// Opened by SendSupportEmail through Application.OpenURL, so the platform decides which mail
    /// handler takes the link.
    /// </summary>
    private const string EMAIL_SUPPORT_URL = "mailto:support@helpdesk.example";

    [SerializeField]
    private NewModalView modalView;
    [SerializeField]
    private ClearDataModalFlow clearDataModalFlow;
    [SerializeField]
    private NewInformationModal informationModal;
    [SerializeField]
    private NewConfirmationModal confirmationModal;
    [SerializeField]
    private ConnectionErrorModal connectionErrorModal;
    [SerializeField]
    private CustomerSupportModal customerSupportModal;

    /// <summary>
    /// Wrappers built in Start; the modal view opens and closes these, while the raw serialized
    /// components only receive data and button actions.
    /// </summary>
    private AnimatedModal wrappedInformationModal;
    private AnimatedModal wrappedConfirmationModal;
    private AnimatedModal wrappedConnectionErrorModal;
    private AnimatedModal wrappedCustomerSupportModal;

    /// <summary>
    /// Each button closes the confirmation wrapper and then reports the choice to onResult: true
    /// for the action button, false for cancel.
    /// </summary>
    public void ShowConfirmationModal(ModalData modalData, UnityAction<bool> onResult)
    {
        UnityAction modalAction = () => onResult(true);
        UnityAction modalCanceled = () => onResult(false);

        confirmationModal.Initialize(modalData, CreateCloseAction(wrappedConfirmationModal, modalAction), CreateCloseAction(wrappedConfirmationModal, modalCanceled));

        Open(wrappedConfirmationModal);
    }

    private void Start()
    {
        wrappedConnectionErrorModal = new AnimatedModal(connectionErrorModal, connectionErrorModal);
        wrappedInformationModal = new AnimatedModal(informationModal, informationModal);
        wrappedConfirmationModal = new AnimatedModal(confirmationModal, confirmationModal);
        wrappedCustomerSupportModal = new AnimatedModal(customerSupportModal, customerSupportModal);

        // Passes this object as the flow's IClearDataSupportModalOwner;
        // ShowModalFlowForResetUserData later delegates to the same flow.
        clearDataModalFlow.Init(this);
    }

    public void ShowGuestLoginWarningModal(UnityAction onSubmit)
    {
        var modalData = new ModalDataBuilder()
            .Description("splash.guest_warning")
            .ActionButtonText("splash.guest")
            .ValrovanEmotion(ValrovanEmotion.PointingBlueTie)
            .Build();

        ShowConfirmationModal(modalData, (confirmed) =>
        {
            // Cancelling only closes the modal; onSubmit runs only when the action button was
            // pressed.
            if (confirmed)
            {
                onSubmit();
            }
        });

        // Logged as soon as the warning is shown, whether or not the player confirms.
        JeopardyLogger.GuestLoginButtonClicked();
    }

    public void ShowSignInCancelledModal(string credentialType)
    {
        // Translated once and used as the argument of both the title and the body keys.
        var credentialTypeString = AuthState.GetTranslationForCredentialType(credentialType);

        var modalData = new ModalDataBuilder()
            .Title(new Translateable("settings_auth.sign_in_cancelled.title", credentialTypeString))
            .Description(new Translateable("settings_auth.sign_in_cancelled.body", credentialTypeString))
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .Build();

        ShowInformationModal(modalData);
    }

    public void ShowGameCenterAuthFailedModal()
    {
        var modalData = new ModalDataBuilder()
            .Title("auth.game_center_sign_in_failed.title")
            .Description("auth.game_center_sign_in_failed.body")
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .CallOnUpdate(() =>
            {
                // If Game Center sign-in succeeds while this notice is still open, the update
                // callback force-closes the information modal without any player input.
                if (AuthenticationStore.AuthenticatedWithGameCenter)
                {
                    ForceClose(wrappedInformationModal);
                }
            })
            .Build();

        ShowInformationModal(modalData);
    }

    public void ShowInformationModal(ModalData modalData)
    {
        // Information modals get a single close action; the second slot is left null.
        informationModal.Initialize(modalData, CreateCloseAction(wrappedInformationModal), null);

        Open(wrappedInformationModal);
    }

    public void ShowGenericConnectionErrorModal(string credentialType)
    {
        // Only the exact string "game_center" selects the Game Center title; any other value, null
        // included, gets the generic connection message.
        var authIssue = credentialType == "game_center"
                ? "auth.connection_problems.game_center"
                : "auth.connection_problems";
        
        var modalData = new ModalDataBuilder()
            .Title(authIssue)
            .ValrovanEmotion(ValrovanEmotion.OhWell)
            .Build();

        ShowConnectionErrorModal(modalData);
    }

    public void ShowSignOutConnectionErrorModal()
    {
        var modalData = new ModalDataBuilder()
                .Title("auth.sign_out_while_offline_error")
                .ValrovanEmotion(ValrovanEmotion.OhWell)
                .Build();

        ShowConnectionErrorModal(modalData);
    }
    
    public void ShowCustomerSupportModal(UnityAction contactAction, UnityAction clearDataAction, UnityAction closeAction)
    {
        // Contact and close both dismiss the modal before their callbacks run, but clearDataAction
        // is passed unwrapped, so the support modal stays open while it runs.
        customerSupportModal.Initialize(CreateCloseAction(wrappedCustomerSupportModal, contactAction), clearDataAction, CreateCloseAction(wrappedCustomerSupportModal, closeAction));

        Open(wrappedCustomerSupportModal);
    }

    private void ShowConnectionErrorModal(ModalData modalData)
    {
        // The first button closes the modal and then opens the support mail link; the second only
        // closes it.
        connectionErrorModal.Initialize(modalData, CreateCloseAction(wrappedConnectionErrorModal, SendSupportEmail), CreateCloseAction(wrappedConnectionErrorModal));

        Open(wrappedConnectionErrorModal);
    }

    public void ShowModalFlowForResetUserData(UnityAction onSubmit)
    {
        clearDataModalFlow.ShowModalFlowForResetUserData(onSubmit);
    }

    public bool CloseModalViaBackButton()
    {
        // Returns the modal view's answer, so the caller can tell whether the back press was used
        // up by a modal.
        return modalView.TryToDismissTopModal();
    }

    public void CloseConfirmationModal()
    {
        ForceClose(wrappedConfirmationModal);
    }

    private void ForceClose(IModal modal)
    {
        modalView.ForceClose(modal);
    }

    private void Open(IModal modal)
    {
        modalView.Open(modal);
    }

    void SendSupportEmail()
    {
        Application.OpenURL(EMAIL_SUPPORT_URL);
    }

    /// <summary>
    /// With doAfter left null the action only closes the wrapper.
    /// </summary>
    private IModalCloseAction CreateCloseAction(IModal wrappedModalToClose, UnityAction doAfter = null)
    {
        return ModalCloseActionFactory.CreateCloseAction(modalView, wrappedModalToClose, doAfter);
    }
}
