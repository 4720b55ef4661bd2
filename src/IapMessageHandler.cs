/*
 * Buffers mailbox messages for one purchase and hands them to the claim modal as a single batch
 * once the expected count has arrived; that count is the purchase's output count, or the offer's
 * output count when an lto reference is set and an offer is found.
 */
using System;
using System.Collections.Generic;
using Model;

public class IapMessageHandler
{
    private readonly Action<List<MailboxMessage>> showItemClaimModal;

    private List<MailboxMessage> purchaseOutputsFound = new List<MailboxMessage>();

    public IapMessageHandler(Action<List<MailboxMessage>> showItemClaimModal)
    {
        this.showItemClaimModal = showItemClaimModal;
    }

    public void Handle(MailboxMessage message)
    {
        string id = message.Data["iap_reference"].GetString();
        var purchase = PurchaseStore.Get(id);
        var totalExpected = purchase.PurchaseOutputs.Count;

        if (message.Data.SafeGetString("lto_reference") != null)
        {
            PlayerOffer playerOffer = PlayerOfferStore.GetForPurchase(purchase);
            if (playerOffer != null)
            {
                totalExpected = playerOffer.Offer.Outputs.Count;
            }
        }

        purchaseOutputsFound.Add(message);
        // With three expected outputs, the first two calls only buffer and the third shows all
        // three.
        if (purchaseOutputsFound.Count != totalExpected) return;

        var displayedItems = purchaseOutputsFound;
        showItemClaimModal.Invoke(displayedItems);
        purchaseOutputsFound = new List<MailboxMessage>();
    }
}
