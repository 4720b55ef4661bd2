/*
 * Test scene that wires buttons to open each kind of modal through NewModalView. Each helper first
 * wraps a modal, then initializes it with close actions that refer to that wrapper, then opens the
 * wrapper, because the close actions need the wrapped instance. Timed flows show a processing
 * modal, force it closed after a Schedule delay and open the next modal. Escape dismisses the top
 * modal or asks to quit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ModalSandboxController : MonoBehaviour
{
    [SerializeField]
    private NewModalView modalView;

    [SerializeField]
    private NewConfirmationModal confirmationModal;

    [SerializeField]
    private NewInformationModal informationModal;

    [SerializeField]
    private NewProcessingModal processingModal;

    [SerializeField]
    private InfoOverlayModal infoOverlayModal;

    [SerializeField]
    private NewImpulsePurchaseModal impulsePurchaseModal;

    [SerializeField]
    private AuthConflictModal authConflictModal;

    [SerializeField]
    private JButton showConfModalButton;

    [SerializeField]
    private JButton showProcessingModalButton;

    [SerializeField]
    private JButton infoButton;

    [SerializeField]
    private JButton impulsePurchaseButton;

    [SerializeField]
    private JButton signInButton;
    
    [SerializeField]
    private List<GameObject> infoObjects;

    [SerializeField]
    private View.TopBar topBar;


    private void Start()
    {
        // The stores load first, before any button can open a modal.
        UserDataStore.Load(false);
        LevelDataStore.Load(false);
        PlayerItemStore.Load(false);
        StageStore.Load(false);
        showConfModalButton.SetAction(() =>
            {
                ShowConfirmationModal("normal confirmation modal", () =>
                    {
                        ShowInformationModal("This is information.");
                    });
            });

        showProcessingModalButton.SetAction(() =>
            {
                // The returned wrapper is kept so the scheduled callback force-closes exactly this
                // instance; the modal text says 4 seconds, matching the value passed to Schedule.
                IModal processingModal = ShowProcessingModal();
                this.Schedule(4, () =>
                    {
                        // The processing modal is force-closed first, then the information modal
                        // opens in its place.
                        modalView.ForceClose(processingModal);
                        ShowInformationModal("Processing COMPLETE!");
                    });
            });

        signInButton.SetAction(StartAuthConflictFlow);

        infoButton.SetAction(ShowInfoOverlayModal);

        impulsePurchaseButton.SetAction(ShowImpulsePurchaseModal);

        // The top bar's queue is initialized before a show is queued and played.
        topBar.InitializeAnimatorQueue();
        topBar.QueueShow();
        topBar.Animate();
    }

    private void Update()
    {
        // GetKeyUp fires once on release, so holding Escape doesn't repeat the dismissal.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // If TryToDismissTopModal returns false, a confirmation opens whose OK action calls
            // Application.Quit.
            if (!modalView.TryToDismissTopModal())
            {
                ShowConfirmationModal("are you sure you want to quit???", Application.Quit);
            }
        }
    }

    private void ShowInformationModal(string description)
    {
        // The same component is passed twice to SimpleModal; the close action is built on the
        // wrapper, not on the raw modal.
        IModal wrappedInformationModal = new SimpleModal(informationModal, informationModal);
        informationModal.Initialize(new ModalDataBuilder()
            .Description(description).Build(),
            new DefaultModalCloseAction(modalView, wrappedInformationModal));
        modalView.Open(wrappedInformationModal);
    }

    private IModal ShowProcessingModal()
    {
        IModal wrappedProcessingModal = new AnimatedModal(processingModal, processingModal);
        processingModal.Initialize("Processing for 4 seconds!", ValrovanEmotion.ArmsUp);
        modalView.Open(wrappedProcessingModal);
        return wrappedProcessingModal;
    }

    private void ShowConfirmationModal(string description, UnityAction action)
    {
        IModal wrappedConfirmationModal = new AnimatedModal(confirmationModal, confirmationModal);
        // OK runs the given action through ExtendedModalCloseAction, while cancel only closes
        // through DefaultModalCloseAction.
        confirmationModal.Initialize(new ModalDataBuilder()
                .Title("Hi")
            .Description(description)
            .ValrovanEmotion(global::ValrovanEmotion.Accuse).Build(),
            new ExtendedModalCloseAction(modalView, wrappedConfirmationModal, action),
            new DefaultModalCloseAction(modalView, wrappedConfirmationModal));
        modalView.Open(wrappedConfirmationModal);
    }

    private void ShowInfoOverlayModal()
    {
        // Each info object is wrapped with true as the second ModalShowableObject argument, and
        // ObjectShowingModal receives the wrapped list.
        List<ModalShowableObject> modalShowableObjects = infoObjects.Map(x => new ModalShowableObject(x, true));
        IModal wrappedModal = new SimpleModal(infoOverlayModal,
            new ObjectShowingModal(infoOverlayModal, infoOverlayModal, modalShowableObjects));
        infoOverlayModal.Initialize(new DefaultModalCloseAction(modalView, wrappedModal));
        modalView.Open(wrappedModal);
    }

    private void ShowImpulsePurchaseModal()
    {
        // The impulse purchase modal is passed unwrapped to both the close action and Open.
        impulsePurchaseModal.Initialize(topBar, new DefaultModalCloseAction(modalView, impulsePurchaseModal));
        modalView.Open(impulsePurchaseModal);
    }

    private void StartAuthConflictFlow()
    {
        // Sign-in shows the processing modal first and replaces it after a Schedule delay of 1.
        IModal processModal = ShowProcessingModal();
        this.Schedule(1, () =>
            {
                modalView.ForceClose(processModal);

                // New wrappers are built on every sign-in, so the closures below close only the
                // wrappers of this flow.
                IModal wrappedAuthConflictModal = new SimpleModal(authConflictModal, authConflictModal);
                IModal wrappedConfModal = new AnimatedModal(confirmationModal, confirmationModal);
                // Both choices reuse the single confirmationModal, so each one re-initializes it
                // with its own text and OK action before opening it.
                UnityAction setPrimary =
                    () =>
                    {
                        confirmationModal.Initialize(new ModalDataBuilder()
                     .Title("Hi")
                     .Description("KEEP CURRENT? Really?")
                     .ValrovanEmotion(global::ValrovanEmotion.Accuse).Build(),
                                    new ExtendedModalCloseAction(modalView, wrappedConfModal, () =>
                                        {
                                            // Confirming the primary choice force-closes the auth
                                            // conflict modal and then the confirmation itself.
                                            modalView.ForceClose(wrappedAuthConflictModal);
                                            modalView.ForceClose(wrappedConfModal);
                                        }),
                                    new DefaultModalCloseAction(modalView, wrappedConfModal));
                        modalView.Open(wrappedConfModal);
                    };
                UnityAction setSecondary =
                    () =>
                    {
                        confirmationModal.Initialize(new ModalDataBuilder()
                     .Title("Hi")
                     .Description("Are you sure you want to sign into other account?")
                     .ValrovanEmotion(global::ValrovanEmotion.Accuse).Build(),
                                    new ExtendedModalCloseAction(modalView, wrappedConfModal, () =>
                                        {
                                            // Confirming the secondary choice force-closes only
                                            // the auth conflict modal.
                                            modalView.ForceClose(wrappedAuthConflictModal);
                                        }),
                                    new DefaultModalCloseAction(modalView, wrappedConfModal));
                        modalView.Open(wrappedConfModal);
                    };

                // The two choice callbacks are handed to the auth conflict modal together with its
                // own close action, and it opens only after initialization.
                authConflictModal.Initialize(new AuthConflictData(new Model.User(), new CredentialLinkManager.LinkCredentialConflictData()),
                            new DefaultModalCloseAction(modalView, wrappedAuthConflictModal), setPrimary, setSecondary);
                modalView.Open(wrappedAuthConflictModal);
            });
    }
}
