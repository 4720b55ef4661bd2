/*
 * Wraps Unity IAP for consumable purchases that the server validates. Load registers every in-app
 * purchase from PurchaseStore with the store, and once OnInitialized stores the controller,
 * Purchase can start a transaction. ProcessPurchase sends the receipt for validation and leaves
 * the purchase pending until the server confirms it. The outcome reaches registered callbacks
 * through network events rather than the request callbacks. Callbacks are grouped by type and
 * receive a purchase reference, or null for types that have none.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;
using System.Linq;
using RaltaRa;
using RaltaRa.LitJson;
using Model;

namespace Utilities
{
  public class IAPManager : IStoreListener
  {
    /// <summary>
    /// Created lazily by Instance; the private constructor registers the validation listeners, so
    /// they are added once per instance.
    /// </summary>
    private static IAPManager instance;
    private Dictionary<IAPCallbackType, List<IAPCallback>> callbacks;
    private IStoreController storeController;
    private IAppleExtensions appleExtensions;
    private StandardPurchasingModule standardPurchasingModule;
    private ConfigurationBuilder builder;
    private bool initializationInProgress;

    private IAPManager()
    {
      NetworkManager.AddListener(
          "PaymentValidationSuccess",
          HandlePaymentValidationSuccess
      );

      NetworkManager.AddListener(
          "PaymentValidationFailure",
          HandlePaymentValidationFailure
      );

      this.callbacks = new Dictionary<IAPCallbackType, List<IAPCallback>>();
    }

    public static IAPManager Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new IAPManager();
        }

        return instance;
      }
    }

    public void Load()
    {
      // A non-null controller means initialization has finished, and the flag stops a second call
      // while one is running; OnInitializeFailed clears the flag so Load can be called again.
      if (CanPurchase() || initializationInProgress)
      {
        return;
      }

      initializationInProgress = true;

      PurchaseStore.Load(force: false);

      this.standardPurchasingModule = StandardPurchasingModule.Instance();
      this.builder = ConfigurationBuilder.Instance(this.standardPurchasingModule);

      var purchaseReferences = PurchaseStore.AllReferences();
      foreach (var purchaseReference in purchaseReferences)
      {
        var purchase = PurchaseStore.Get(purchaseReference);
        if (!purchase.InAppPurchase)
        {
          continue;
        }

        // The store product id joins the bundle identifier and the reference, so bundle app.id
        // with reference coins gives app.id.coins. The same id is used on the Apple and Google
        // stores, while the reference stays the product's id inside Unity IAP.
        var productIdentifier = this.BuildProductIdentifier(purchaseReference);
        this.builder.AddProduct(
            purchaseReference,
            ProductType.Consumable,
            new IDs
            {
                { productIdentifier, new string[] { AppleAppStore.Name } },
                { productIdentifier, new string[] { GooglePlay.Name } }
            }
        );
      }

      UnityPurchasing.Initialize(this, this.builder);
    }

    public void Purchase(string purchaseReference)
    {
      bool hasIAPEnabled = true;

      if (!hasIAPEnabled)
      {
        CallCallbacksWithType(
            IAPCallbackType.OnPurchasesDisabled
        );
        return;
      }

      if (!CanPurchase())
      {
        return;
      }

      // Listeners learn of the attempt before the store takes over; the result arrives later
      // through ProcessPurchase, OnPurchaseFailed or the deferred listener.
      CallCallbacksWithType(
          IAPCallbackType.OnBeforePurchase,
          purchaseReference
      );
      storeController.InitiatePurchase(purchaseReference);
    }

    public void OnInitialized(IStoreController storeController, IExtensionProvider extensionsProvider)
    {
      // Storing the controller is what makes CanPurchase return true.
      this.storeController = storeController;
      this.appleExtensions = extensionsProvider.GetExtension<IAppleExtensions>();
      // Deferred purchases are reported through the Apple extension to OnPurchaseDeferred.
      this.appleExtensions.RegisterPurchaseDeferredListener(OnPurchaseDeferred);

      CallCallbacksWithType(
          IAPCallbackType.OnInitialized
      );

      initializationInProgress = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
      initializationInProgress = false;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
      CallCallbacksWithType(
          IAPCallbackType.OnPurchaseFailure,
          product.definition.id
      );
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
      // The payload pairs the device platform with the purchased product's store-specific id,
      // receipt and transaction id.
      var platform = Device.Native.Platform;
      var product = args.purchasedProduct;
      var productId = product.definition.storeSpecificId;
      var receiptData = product.receipt;
      var transactionId = product.transactionID;

      var payload = new PaymentPayload(platform, productId, receiptData, transactionId);

      Action<HTTPResponse> onSuccess = response =>
      {
        // Only a successful validation response confirms the purchase with the store; on failure
        // or timeout it is left pending.
        this.storeController.ConfirmPendingPurchase(product);
      };

      Action<HTTPResponse> onFailure = response =>
      {
      };

      CallCallbacksWithType(
          IAPCallbackType.OnStartValidate
      );

      NetworkManager.SendObject(
          "ValidatePayment",
          payload: payload,
          successAction: onSuccess,
          failureAction: onFailure,
          timeoutInSeconds: 10f);

      // Pending tells Unity IAP not to finish the transaction yet; it stays open until
      // ConfirmPendingPurchase runs.
      return PurchaseProcessingResult.Pending;
    }

    public Product GetProduct(string purchaseReference)
    {
      if (!CanPurchase())
      {
        return null;
      }

      // Products were added under their purchase reference, so the reference is the id to look up.
      var product = this.storeController.products.WithID(purchaseReference);

      return product;
    }

    public void RegisterCallback(IAPCallbackType callbackType, string identifier, Action<string> action)
    {
      var callback = new IAPCallback(callbackType, identifier, action);

      if (!this.callbacks.ContainsKey(callbackType))
      {
        this.callbacks[callbackType] = new List<IAPCallback>();
      }

      // Identifiers need not be unique; duplicates are all kept and all called.
      this.callbacks[callbackType].Add(callback);
    }

    public bool UnregisterCallback(IAPCallbackType callbackType, string identifier)
    {
      if (!this.callbacks.ContainsKey(callbackType))
      {
        return false;
      }

      // Removes every callback of this type with that identifier and reports whether any existed.
      var count = this.callbacks[callbackType].RemoveAll(callback => callback.Identifier == identifier);

      var callbackRemoved = count > 0;

      return callbackRemoved;
    }

    private bool CanPurchase()
    {
      return (this.storeController != null);
    }

    private void OnPurchaseDeferred(Product product)
    {
      CallCallbacksWithType(
          IAPCallbackType.OnPurchaseDeferred
      );
    }

    private string BuildProductIdentifier(string purchaseReference)
    {
      var bundleIdentifier = Application.bundleIdentifier;
      var identifier = string.Format(
          "{0}.{1}",
          bundleIdentifier,
          purchaseReference
      );

      return identifier;
    }

    private void HandlePaymentValidationSuccess(NetworkDataEvent networkDataEvent)
    {
      var reference = networkDataEvent.JsonPayload["reference"].GetString();
      CallCallbacksWithType(
          IAPCallbackType.OnPurchaseSuccess,
          reference
      );
    }

    private void HandlePaymentValidationFailure(NetworkDataEvent networkDataEvent)
    {
      // A failure payload may lack the reference, and in that case callbacks receive "unknown".
      var reference = networkDataEvent.JsonPayload.Keys.Contains("reference") ? networkDataEvent.JsonPayload["reference"].GetString() : "unknown";
      CallCallbacksWithType(
          IAPCallbackType.OnPurchaseValidationFailure,
          reference
      );
    }

    private void CallCallbacksWithType(IAPCallbackType callbackType, string purchaseReference = null)
    {
      if (!this.callbacks.ContainsKey(callbackType))
      {
        return;
      }

      // The list is enumerated directly, so a callback must not register or unregister callbacks
      // of the same type while it is being called, or the enumeration throws.
      foreach (var callback in this.callbacks[callbackType])
      {
        callback.Callback(purchaseReference);
      }
    }

    private class IAPCallback
    {
      public IAPCallback(IAPCallbackType callbackType, string identifier, Action<string> action)
      {
        this.CallbackType = callbackType;
        this.Identifier = identifier;
        this.Callback = action;
      }

      public IAPCallbackType CallbackType { get; set; }
      public string Identifier { get; set; }
      public Action<string> Callback { get; set; }
    }

    private class PaymentPayload
    {
      public PaymentPayload(string platform, string productId, string receiptData, string transactionId)
      {
        this.Platform = platform;
        this.ProductId = productId;
        this.ReceiptData = receiptData;
        this.TransactionId = transactionId;
      }

      [JsonAlias("platform", false)]
      public string Platform { get; set; }

      [JsonAlias("product_id", false)]
      public string ProductId { get; set; }

      [JsonAlias("receipt_data", false)]
      public string ReceiptData { get; set; }

      [JsonAlias("transaction_id", false)]
      public string TransactionId { get; set; }
    }
  }
}
