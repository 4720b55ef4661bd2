namespace Utilities
{
    /// <summary>
    /// Moments of the store's life and of a purchase at which IAPManager calls the callbacks
    /// registered for them.
    /// </summary>
    public enum IAPCallbackType
    {
        OnInitialized,
        OnPurchasesDisabled,
        OnBeforePurchase,
        OnStartValidate,
        OnPurchaseSuccess,
        OnPurchaseFailure,
        OnPurchaseValidationFailure,
        OnPurchaseDeferred
    }
}
