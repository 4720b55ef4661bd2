/*
 * Abstract Unity IAP store listener whose subclasses supply the hooks. InitializeStore lets the
 * subclass fill the configuration builder before UnityPurchasing.Initialize, whose callback stores
 * the controller and Apple extensions; Purchase is refused until that controller exists. Each
 * processed purchase is posted with its receipt to a payments endpoint and returned to the store
 * as Pending, then confirmed only when that post succeeds; a failed post or an Apple deferred
 * purchase goes to OnTransactionDeferred.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

namespace RaltaRa
{
    public abstract class IAP : MonoBehaviour, IStoreListener
    {
        IStoreController storeController;
        IAppleExtensions appleExtensions;

        public abstract void OnTransactionStart(string bundleId);
        public abstract void OnTransactionSuccess(Product product);
        public abstract void OnTransactionFailure(Product product, PurchaseFailureReason failureReason);
        public abstract void OnTransactionDeferred(Product product);
        

        public abstract void OnStoreInitialize(bool storeOpen);
        public abstract void BeforeStoreInitialize(ConfigurationBuilder builder);

        public void InitializeStore()
        {
            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);
            // Subclasses add their products to the builder here, before Initialize uses it.
            BeforeStoreInitialize(builder);
            UnityPurchasing.Initialize(this, builder);
        }

        public void Purchase(string bundleId)
        {
            if (!CanPurchase()) {
                Debug.Log("Can't purchase right now");
                return;
            }
            OnTransactionStart(bundleId);
            storeController.InitiatePurchase(bundleId);
        }

        public void RestorePurchases()
        {
            if (!CanPurchase()) {
                return;
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            // The controller stored here is what CanPurchase checks and Purchase uses, so
            // purchases are refused until this callback runs.
            storeController = controller;
            appleExtensions = extensions.GetExtension<IAppleExtensions>();

            // Purchases Apple defers, for example while awaiting approval, are reported through
            // OnDeferred.
            appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

            OnStoreInitialize(true);
            Debug.Log("Store Initialized");
        }

        public void OnInitializeFailed(InitializationFailureReason error) {
            OnStoreInitialize(false);
            Debug.Log("Failed to initialize Store: " + error.ToString());
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            var form = new WWWForm();
            form.AddField("platform", Device.Native.Platform);
            form.AddField("product_id", args.purchasedProduct.definition.storeSpecificId);
            form.AddField("response_data", args.purchasedProduct.receipt);
            form.AddField("order_id", args.purchasedProduct.transactionID);
            
            // Confirming only after the payments post succeeds keeps the purchase pending in the
            // store until the server has it.
            Action<HTTPResponse> successHandler = (resp) => {
                Debug.Log("Treasurer report finished");
                OnTransactionSuccess(args.purchasedProduct);
                storeController.ConfirmPendingPurchase(args.purchasedProduct);
            };
            Action<HTTPResponse> failureHandler = (resp) => {
                Debug.Log("Treasurer report failed, will report again upon boot.");
                OnTransactionDeferred(args.purchasedProduct);
            };
            Debug.Log("Reporting to treasurer");
            var request = HTTP.AuthPOST(HTTP.URLFor("/services/v1/payments"), form);
            request.Send(successHandler, failureHandler);

            // Pending leaves the transaction unfinished; Unity IAP delivers unconfirmed purchases
            // to ProcessPurchase again on a later initialization, which is how a failed report
            // gets retried.
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Failed to purchase: " + failureReason.ToString());
            OnTransactionFailure(product, failureReason);
        }

        public bool CanPurchase() {
            return !(storeController == null);
        }

        void OnDeferred(Product product)
        {
            Debug.Log("Delaying purchase of: " + product.definition.id);
            OnTransactionDeferred(product);
        }
    }
}
