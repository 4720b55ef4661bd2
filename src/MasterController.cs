/*
 * Abstract base for screen controllers that share one set of modals, back handling on the Escape
 * key, and the purchase, item-claim and support flows. A purchase starts in ShowPurchaseModal.
 * Store-backed products go to IAPManager, while soft-currency products are charged locally in
 * CompletePurchase, which writes one mailbox message per output. ShowPurchaseProcessingModal
 * starts a timeout coroutine kept in pendingPayment, and the failure and item-claim paths stop it
 * so the timed-out dialog does not follow them. Subclasses supply HandleBackButtonPressed, and
 * Awake must run before the support methods because it fetches the helpshift instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using RaltaRa.LitJson;
using DarkTonic.MasterAudio;
using Model;
using Utilities;

public abstract class MasterController : BaseController {
    /// <summary>
    /// Seconds the processing modal stays up before ShowPurchaseTimeoutModal reports a timeout.
    /// </summary>
    private const float PURCHASE_TIMEOUT = 10.0f;
    private const string PRIVACY_POLICY_URL = "http://www.privacy.example/corp/privacy.html";

    [SerializeField]
    private ConfirmationModal confirmationModal;

    [SerializeField]
    private InformationModal informationModal;

    [SerializeField]
    private PurchaseConfirmationModal purchaseConfirmationModal;

    [SerializeField]
    private ProcessingModal processingModal;

    [SerializeField]
    private ItemClaimModal itemClaimModal;

    [SerializeField]
    private CurrencyWarnModal currencyWarnModal;

    [SerializeField]
    private View.TopBar topBar;
    /// <summary>
    /// Handle of the running timeout coroutine. ShowPurchaseProcessingModal sets it, and the
    /// failure and item-claim paths stop it so a finished payment does not later show the timeout
    /// dialog.
    /// </summary>
    private Coroutine pendingPayment;
    private Helpshift.HelpshiftSdk helpshift;

    /// <summary>
    /// Called from Update when Escape is released while UI input is enabled; each subclass decides
    /// what going back means on its screen.
    /// </summary>
    protected abstract void HandleBackButtonPressed();

    protected MasterController() { }

    protected View.TopBar TopBar
    {
        get { return this.topBar; }
    }

    protected void Update() {
        // GetKeyUp is true only on the frame the key is released, so holding the key does not
        // repeat the back action.
        if (Input.GetKeyUp(KeyCode.Escape) && UIInput.IsEnabled) {
            HandleBackButtonPressed();
        }
    }

    protected override void Awake() {
        // Base setup runs first, then input, then the helpshift instance. ShowHelpshiftFAQs,
        // ShowHelpshiftConversation and SetHelpshiftMetadata dereference that instance, so calling
        // them before Awake would hit a null field.
        base.Awake();
        InputManager.Initialize();
        helpshift = Helpshift.HelpshiftSdk.getInstance();
    }

    protected void OpenPrivacyPolicy() {
        Application.OpenURL(PRIVACY_POLICY_URL);
    }

    /// <summary>
    /// Submit reports true and Close reports false, with onResult called before the modal is
    /// hidden.
    /// </summary>
    protected void ShowConfirmationModal(ModalData modalData, UnityAction<bool> onResult) {
        ShowModal<ModalData>(confirmationModal, modalData, new Dictionary<ModalAction, UnityAction> {
            { ModalAction.Submit, delegate {
                onResult(true);
                HideModal();
            } },
            { ModalAction.Close, delegate {
                onResult(false);
                HideModal();
            } }
        });
    }

    protected virtual void ShowPurchaseModal(Purchase purchase, UnityAction onShow, UnityAction onSubmit, UnityAction onClose) {
        // A store-backed purchase needs a product known to IAPManager. If it is missing, the
        // disabled notice is shown and none of onShow, onSubmit or onClose is called.
        if (purchase.InAppPurchase && IAPManager.Instance.GetProduct(purchase.Reference) == null) {
            ShowPurchasesDisabledModal();
            return;
        }

        ShowModal<PurchaseConfirmationModalData>(purchaseConfirmationModal,
            new PurchaseConfirmationModalData(purchase), new Dictionary<ModalAction, UnityAction> {
            { ModalAction.Submit, delegate {
                // Store purchases leave the confirmation modal open here, and
                // ShowPurchaseProcessingModal passes it to HideModalsAndCompleteAction when
                // processing begins. Soft-currency purchases hand the charge to the completion
                // action of HideModalsAndCompleteAction.
                if (purchase.InAppPurchase) {
                    IAPManager.Instance.Purchase(purchase.Reference);
                } else {
                    HideModalsAndCompleteAction(() => CompletePurchase(purchase), null);
                }
                // onSubmit runs right after the purchase is started, not after it succeeds or
                // fails.
                onSubmit.SafeInvoke();
            } },
            { ModalAction.Close, delegate {
                HideModal();
                onClose.SafeInvoke();
            } }
        });
        // onShow runs after ShowModal returns, so the disabled-product path above skips it.
        onShow.SafeInvoke();
    }

    protected virtual void CompletePurchase(Purchase purchase) {
        // The charge, the mailbox messages and the commit all happen inside one Transaction, and
        // Commit is reached on both the success branch and the insufficient-funds branch.
        using (var transaction = new Transaction()) {
            var successfulCharge = purchase.ChargeFor();
            if (successfulCharge) {
                // Writes one SoftCurrencyPurchase message per output. For example, a purchase with
                // outputs of 5 and 1 items yields two messages, with quantity 5 and quantity 1.
                foreach (PurchaseOutput output in purchase.PurchaseOutputs) {
                    var jsonData = new JsonData();
                    jsonData["reward_type"] = "Item";
                    jsonData["purchase_reference"] = purchase.Reference;
                    jsonData["reference"] = output.ItemReference;
                    // The cast makes the JsonData store a long value.
                    jsonData["quantity"] = (long)output.Quantity;
                    MailboxMessageStore.Create(MailboxMessage.MessageTypes.SoftCurrencyPurchase, jsonData, DateTime.Now);
                }
                JeopardyLogger.Transaction(
                    "purchase",
                    purchase.InputItemReference,
                    purchase.Cost,
                    purchase.Reference,
                    false);
            } else {
                // ChargeFor returned false, so the hard-currency warning is shown, and both its
                // Close and Generic actions hide all modals.
                var currencyWarnModalData = new CurrencyWarnModalDataBuilder()
                    .Currency(CurrencyWarnModalCurrency.Hard)
                    .Description(new Translateable("lobby.cannot_afford_purchase"))
                    .Build();
                MasterAudio.FireCustomEvent("purchaseFailure", Vector3.zero);
                ShowModal<CurrencyWarnModalData>(currencyWarnModal, currencyWarnModalData, new Dictionary<ModalAction, UnityAction> {
                    { ModalAction.Close, HideAllModals },
                    { ModalAction.Generic, HideAllModals }
                });
                JeopardyLogger.NotEnoughGoldBarsPopUpShown(purchase.Reference);
            }
            transaction.Commit();
        }
    }

    protected void ShowPurchaseFailureModal(string purchaseReference) {
        ModalData modalData = new ModalDataBuilder()
            .Title("purchase_failed.title")
            .Description("purchase_failed.description")
            .ValrovanEmotion(ValrovanEmotion.Disappointed)
            .Build();
        MasterAudio.FireCustomEvent("purchaseFailure", Vector3.zero);
        // Stopping the timeout keeps the timed-out dialog from following this failure dialog.
        if (pendingPayment != null) {
            StopCoroutine(pendingPayment);
        }
        // The information modal is shown from the completion action, with processingModal passed
        // in the list argument.
        HideModalsAndCompleteAction(delegate {
            ShowModal<ModalData>(informationModal, modalData, new Dictionary<ModalAction, UnityAction> {
                { ModalAction.Submit, delegate {
                        HideModal();
                    } }
            });
        }, new List<Modal>() { processingModal });
    }

    protected void ShowPurchaseProcessingModal(string purchaseReference) {
        ModalData modalData = new ModalDataBuilder()
            .ValrovanEmotion(ValrovanEmotion.Accuse)
            .Title("store.payment_processing").Build();
        HideModalsAndCompleteAction(delegate {
            ShowModal<ModalData>(processingModal, modalData);
        }, new List<Modal>() { purchaseConfirmationModal });
        // The coroutine handle is kept so the failure and claim paths can cancel the 10 second
        // timeout.
        pendingPayment = StartCoroutine(ShowPurchaseTimeoutModal());
    }

    protected IEnumerator ShowPurchaseTimeoutModal() {
        yield return new WaitForSeconds(PURCHASE_TIMEOUT);
        // The processing modal is made dismissable before the timed-out notice is shown over it.
        processingModal.MakeDismissable();
        ModalData modalData = new ModalDataBuilder()
            .Title("uh_oh")
            .Description("purchase_timed_out")
            .ValrovanEmotion(ValrovanEmotion.OhWell).Build();
        MasterAudio.FireCustomEvent("purchaseFailure", Vector3.zero);

        HideModalsAndCompleteAction(delegate {
            ShowModal<ModalData>(informationModal, modalData, new Dictionary<ModalAction, UnityAction> {
                { ModalAction.Submit, delegate {
                        HideModal();
                    } }
            });
        }, new List<Modal>() { processingModal });
    }

    protected void ShowPurchasesDisabledModal(string purchaseReference = null) {
        ModalData modalData = new ModalDataBuilder()
            .Description("lobby.purchases_disabled")
            .ValrovanEmotion(ValrovanEmotion.OhWell).Build();
        MasterAudio.FireCustomEvent("purchaseFailure", Vector3.zero);
        ShowModal<ModalData>(informationModal, modalData, new Dictionary<ModalAction, UnityAction> {
            { ModalAction.Submit, delegate {
                HideModal();
            } }
        });
    }

    /// <summary>
    /// Wraps a single message in a list for the overload below.
    /// </summary>
    protected void ShowItemClaimModal(MailboxMessage message, UnityAction logAction = null) {
        ShowItemClaimModal(new List<MailboxMessage>() { message }, logAction);
    }

    protected void ShowItemClaimModal(List<MailboxMessage> messages, UnityAction logAction = null) {
        // A claim ends the payment, so the processing modal becomes dismissable and the timeout is
        // cancelled.
        processingModal.MakeDismissable();
        if (pendingPayment != null) {
            StopCoroutine(pendingPayment);
        }
        itemClaimModal.Initialize(topBar);
        ModalData modalData = new ModalDataBuilder().ValrovanEmotion(ValrovanEmotion.TwoThumbsUp).Build();
        ItemClaimModalData itemClaimModalData = new ItemClaimModalDataBuilder()
            .ModalData(modalData)
            .MailboxMessages(messages)
            .TopBarOnComplete(delegate {
                // When the top bar finishes, only the claim modal is hidden, and logAction runs
                // after that.
                HideSpecificModal(itemClaimModal);
                logAction.SafeInvoke();
            })
            .Build();
        // The delay comes from the first message only: 2.5 seconds when it is an Iap message,
        // otherwise none. The messages list must therefore hold at least one entry.
        float delay = messages.First().MessageType == MailboxMessage.MessageTypes.Iap ? 2.5f : 0f;
        this.Schedule(delay, delegate {
            HideModalsAndCompleteAction(delegate {
                MasterAudio.FireCustomEvent("purchaseSuccess", Vector3.zero);
                ShowModal(itemClaimModal, itemClaimModalData);
            }, new List<Modal>() { processingModal });
        });
    }

    protected void ShowHelpshiftFAQs() {
        JeopardyLogger.FaqScreenEnter();
        helpshift.showFAQs();
    }

    protected void ShowHelpshiftConversation() {
        // Metadata is pushed before the conversation opens so the conversation carries the current
        // user details.
        SetHelpshiftMetadata();
        helpshift.showConversation();
        JeopardyLogger.ContactUsButtonClicked();
    }

    protected void SetHelpshiftMetadata() {
        User user = Valrovan.Instance.User;
        Dictionary<string, System.Object> hsMetadata = new Dictionary<string, System.Object>();
        // When the user is null or its Id is not positive, no identity is set and an empty
        // dictionary is sent to updateMetaData.
        if (user != null && user.Id > 0) {
            // Concatenating with an empty string turns the numeric Id into a string, so 42 becomes
            // "42".
            helpshift.setUserIdentifier("" + user.Id);
            // The name is set with a null email.
            helpshift.setNameAndEmail(user.Name, null);
            var userLevel = user.Level;
            hsMetadata.Add("Level", userLevel.ToString());
            hsMetadata.Add("Last Stage Unlocked", StageStore.LastUnlockedStage(userLevel, false).Reference);
            hsMetadata.Add("Last Payment Date", user.LastPaymentDateString);
            hsMetadata.Add("Total Amount Spent", user.TotalAmountSpent.Iap());
            // The tag array holds one entry, the active environment name in lower case.
            hsMetadata.Add("hs-tags", new string[] {
                EnvironmentStore.ActiveEnvironment.Name.ToLower()
            });
        }
        helpshift.updateMetaData(hsMetadata);
    }
}
