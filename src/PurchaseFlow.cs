/*
 * Runs the store purchase flow as a component. Init supplies the modal owner for shared dialogs,
 * Start wraps the confirmation and claim modals and registers mailbox and IAP callbacks under
 * identifier, and Begin opens the confirmation. Confirming either starts a store purchase through
 * IAPManager, whose registered callbacks drive the processing, failure and disabled dialogs, or
 * charges soft currency in CompletePurchase. That path writes SoftCurrencyPurchase messages, the
 * type Start routes to the item-claim modal. pendingPayment holds the processing timeout so a
 * failure or a claim can cancel it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine.Events;
using RaltaRa.LitJson;
using View;
using Model;
using Utilities;
using MailboxMessage = Model.MailboxMessage;
using Purchase = Model.Purchase;

public class PurchaseFlow : MonoBehaviour {

    /// <summary>
    /// Seconds before the processing dialog is replaced by the timed-out notice.
    /// </summary>
    private const float PURCHASE_TIMEOUT = 10.0f;

    [SerializeField]
    private string identifier;

    [SerializeField]
    private NewModalView modalView;

    [SerializeField]
    private TopBar topBar;

    [SerializeField]
    private NewPurchaseConfirmationModal purchaseConfirmationModal;

    [SerializeField]
    private NewItemClaimModal itemClaimModal;

    private ICommonModalOwner modalOwner;
    /// <summary>
    /// AnimatedModal wrappers built in WrapModals. They are null until Start runs, so Begin depends
    /// on Start having run first.
    /// </summary>
    private IModal wrappedPurchaseConfirmationModal;
    private IModal wrappedItemClaimModal;
    private IapMessageHandler iapMessageHandler;
    /// <summary>
    /// Timeout coroutine started by ShowPurchaseProcessingModal and stopped on failure or claim.
    /// </summary>
    private UnityEngine.Coroutine pendingPayment;

    public void Init(ICommonModalOwner modalOwner) {
        this.modalOwner = modalOwner;
    }

    public void Begin(Purchase purchase, string context = "store") {
        // A store-backed purchase whose product IAPManager does not know shows the disabled notice
        // and opens nothing.
        if (purchase.InAppPurchase && IAPManager.Instance.GetProduct(purchase.Reference) == null) {
            ShowPurchasesDisabledModal();
            return;
        }

        // Logs the click with context, then either starts the store purchase or charges soft
        // currency locally.
        UnityAction onClick = delegate {
            JeopardyLogger.StoreProductPurchaseButtonClick(purchase.Reference, context);
            if (purchase.InAppPurchase) {
                IAPManager.Instance.Purchase(purchase.Reference);
            } else {
                CompletePurchase(purchase);
            }
        };

        // Confirming force-closes the wrapped modal and then runs onClick, while the other action
        // only closes it.
        purchaseConfirmationModal.Initialize(new PurchaseConfirmationModalData(purchase),
            CreateForceCloseAction(wrappedPurchaseConfirmationModal, onClick),
            CreateCloseAction(wrappedPurchaseConfirmationModal));

        Open(wrappedPurchaseConfirmationModal);
    }

    private void Start() {
        WrapModals();
        // Iap messages pass through IapMessageHandler before reaching the claim modal, while
        // soft-currency messages reach it directly.
        iapMessageHandler = new IapMessageHandler(ShowItemClaimModalLobby);
        MailboxMessageStore.RegisterCallback(MailboxMessage.MessageTypes.Iap, identifier, iapMessageHandler.Handle);
        MailboxMessageStore.RegisterCallback(MailboxMessage.MessageTypes.SoftCurrencyPurchase, identifier, ShowItemClaimModalLobby);

        IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchasesDisabled, identifier, ShowPurchasesDisabledModal);
        // The start of validation opens the processing dialog, and both purchase failure and
        // validation failure lead to the same failure dialog.
        IAPManager.Instance.RegisterCallback(IAPCallbackType.OnStartValidate, identifier, ShowPurchaseProcessingModal);
        IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchaseFailure, identifier, ShowPurchaseFailureModal);
        IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchaseValidationFailure, identifier, ShowPurchaseFailureModal);
    }

    private void WrapModals() {
        wrappedPurchaseConfirmationModal = new AnimatedModal(purchaseConfirmationModal, purchaseConfirmationModal);
        wrappedItemClaimModal = new AnimatedModal(itemClaimModal, itemClaimModal);
    }

    private void ShowPurchasesDisabledModal(string purchaseReference = null) {
        MasterAudio.FireCustomEvent("purchaseFailure", Vector3.zero);
        ModalData modalData = new ModalDataBuilder()
            .Description("lobby.purchases_disabled")
            .ValrovanEmotion(ValrovanEmotion.OhWell).Build();
        // Depends on Init having supplied modalOwner, as do all the owner-based dialogs below.
        modalOwner.ShowInformationModal(modalData);
    }

    private void ShowPurchaseProcessingModal(string purchaseReference) {
        modalOwner.ShowProcessingModal("store.payment_processing", ValrovanEmotion.Accuse);

        // The handle is kept so a failure or a claim can cancel the timeout.
        pendingPayment = StartCoroutine(ShowPurchaseTimeoutModal());
    }

    private void ShowPurchaseFailureModal(string purchaseReference) {
        ModalData modalData = new ModalDataBuilder()
            .Title("purchase_failed.title")
            .Description("purchase_failed.description")
            .ValrovanEmotion(ValrovanEmotion.Disappointed)
            .Build();
        MasterAudio.FireCustomEvent("purchaseFailure", Vector3.zero);

        // Cancelling first keeps the timed-out notice from appearing after this one.
        if (pendingPayment != null) {
            StopCoroutine(pendingPayment);
        }

        modalOwner.CloseProcessingModal();
        modalOwner.ShowInformationModal(modalData);
    }

    private void ShowItemClaimModalLobby(MailboxMessage message) {
        ShowItemClaimModalLobby(new List<MailboxMessage>() { message });
    }

    private void ShowItemClaimModalLobby(List<MailboxMessage> messages) {
        ShowItemClaimModal(messages, delegate {
            // Each message is logged as claimed when the top bar completes, not when the modal
            // opens.
            foreach (MailboxMessage message in messages) {
                JeopardyLogger.LogMailboxMessageRewardClaimed(message);
            }
        });
    }

    private void ShowItemClaimModal(MailboxMessage message, UnityAction logAction = null) {
        ShowItemClaimModal(new List<MailboxMessage>() { message }, logAction);
    }

    private void ShowItemClaimModal(List<MailboxMessage> messages, UnityAction logAction = null) {
        // A claim ends the payment, so the timeout is cancelled before the claim modal is
        // scheduled.
        if (pendingPayment != null) {
            StopCoroutine(pendingPayment);
        }

        ModalData modalData = new ModalDataBuilder().ValrovanEmotion(ValrovanEmotion.TwoThumbsUp).Build();
        ItemClaimModalData itemClaimModalData = new ItemClaimModalDataBuilder()
            .ModalData(modalData)
            .MailboxMessages(messages)
            .TopBarOnComplete(delegate {
                ForceClose(wrappedItemClaimModal);
                logAction.SafeInvoke();
            })
            .Build();
        // The delay is 2.5 seconds when the first message is Iap, otherwise 0. Only the first
        // message is read, so the list must not be empty.
        float delay = messages.First().MessageType == MailboxMessage.MessageTypes.Iap ? 2.5f : 0f;
        this.Schedule(delay, delegate {
            // After the delay, the processing dialog is closed and the success sound plays, then
            // the claim modal is initialized and opened.
            modalOwner.CloseProcessingModal();
            MasterAudio.FireCustomEvent("purchaseSuccess", Vector3.zero);
            itemClaimModal.Initialize(itemClaimModalData, topBar);
            Open(wrappedItemClaimModal);
        });
    }

    private IEnumerator ShowPurchaseTimeoutModal() {
        yield return new WaitForSeconds(PURCHASE_TIMEOUT);
        ModalData modalData = new ModalDataBuilder()
            .Title("uh_oh")
            .Description("purchase_timed_out")
            .ValrovanEmotion(ValrovanEmotion.OhWell).Build();
        MasterAudio.FireCustomEvent("purchaseFailure", Vector3.zero);

        // Reached only if nothing stopped the coroutine within PURCHASE_TIMEOUT seconds. The
        // processing dialog is closed before the notice is shown.
        modalOwner.CloseProcessingModal();
        modalOwner.ShowInformationModal(modalData);
    }

    private void CompletePurchase(Purchase purchase) {
        // The charge, the mailbox writes and Commit share one Transaction, and Commit runs on both
        // branches.
        using (var transaction = new Transaction()) {
            var successfulCharge = purchase.ChargeFor();
            if (successfulCharge) {
                // Writes one message per output. For example, outputs of 3 and 10 items give two
                // messages carrying those quantities.
                foreach (PurchaseOutput output in purchase.PurchaseOutputs) {
                    var jsonData = new JsonData();
                    jsonData["reward_type"] = "Item";
                    jsonData["purchase_reference"] = purchase.Reference;
                    jsonData["reference"] = output.ItemReference;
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
                // ChargeFor returned false, so the modal owner shows the hard-currency warning.
                var currencyWarnModalData = new CurrencyWarnModalDataBuilder()
                    .Currency(CurrencyWarnModalCurrency.Hard)
                    .Description(new Translateable("lobby.cannot_afford_purchase"))
                    .Build();
                MasterAudio.FireCustomEvent("purchaseFailure", Vector3.zero);
                modalOwner.ShowCurrencyWarnModal(currencyWarnModalData);
                JeopardyLogger.NotEnoughGoldBarsPopUpShown(purchase.Reference);
            }
            transaction.Commit();
        }
    }

    private void Open(IModal modal) {
        modalView.Open(modal);
    }

    private void ForceClose(IModal modal) {
        modalView.ForceClose(modal);
    }

    private void ForceCloseIfOpen(IModal modal) {
        modalView.ForceCloseIfOpen(modal);
    }

    /// <summary>
    /// Begin uses this for the confirm action and CreateCloseAction for the dismiss action.
    /// </summary>
    private IModalCloseAction CreateForceCloseAction(IModal wrappedModalToClose, UnityAction doAfter = null) {
        return new ForceModalCloseAction(modalView, wrappedModalToClose, doAfter);
    }

    private IModalCloseAction CreateCloseAction(IModal wrappedModalToClose, UnityAction doAfter = null) {
        return ModalCloseActionFactory.CreateCloseAction(modalView, wrappedModalToClose, doAfter);
    }
}
