/*
 * Holds the purchase context and type chosen for an impulse-purchase modal.
 */
using System;

public class ImpulsePurchaseModalData
{
    public ImpulsePurchaseModal.PurchaseContext Context { get; set; }
    public ImpulsePurchaseModal.PurchaseType Type { get; set; }
}
