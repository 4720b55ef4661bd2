/*
 * Fluent builder for ImpulsePurchaseModalData: each setter writes one field into a single instance
 * created in the constructor and returns the builder so calls can chain.
 */
using System;

public class ImpulsePurchaseModalDataBuilder
{
    private ImpulsePurchaseModalData data;

    public ImpulsePurchaseModalDataBuilder()
    {
        data = new ImpulsePurchaseModalData();
    }

    public ImpulsePurchaseModalDataBuilder Context(ImpulsePurchaseModal.PurchaseContext context)
    {
        data.Context = context;
        return this;
    }

    public ImpulsePurchaseModalDataBuilder Type(ImpulsePurchaseModal.PurchaseType type)
    {
        data.Type = type;
        return this;
    }

    public ImpulsePurchaseModalData Build()
    {
        return data;
    }
}
