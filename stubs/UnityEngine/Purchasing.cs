// Stand-in for Unity IAP's UnityEngine.Purchasing (not the real package): the types and members
// the game uses. It is an unpaid store: initialization succeeds with the products the game adds to
// the ConfigurationBuilder, but it has no price list (prices are unknown: no localized price string
// or currency) and every purchase fails as PaymentDeclined. Only a test may approve purchases,
// through StandardPurchasingModule.ApprovePurchasesForTests; an approved purchase gets a receipt
// and is handed to ProcessPurchase, and one left Pending stays open until ConfirmPendingPurchase.
// Each listener callback runs before the call that causes it returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>
    /// A product's id for each store that sells it under another id.
    /// </summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> idsByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
            {
                idsByStore[store] = id;
            }
        }

        internal string IdFor(string store)
        {
            string id;
            return idsByStore.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return idsByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        private readonly ProductType type;

        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
    }

    /// <summary>
    /// What the store says about a product. This store has no price list, so the price is unknown.
    /// </summary>
    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString, string isoCurrencyCode, decimal localizedPrice)
        {
            this.localizedPriceString = localizedPriceString;
            this.isoCurrencyCode = isoCurrencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// The receipt of the latest purchase, null until one succeeds.
        /// </summary>
        public string receipt { get; internal set; }

        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<Product> products)
        {
            foreach (var product in products)
            {
                this.products[product.definition.id] = product;
            }
        }

        /// <summary>
        /// The product with that id, or null when the store has none.
        /// </summary>
        public Product WithID(string id)
        {
            Product product;
            if (id != null && products.TryGetValue(id, out product))
            {
                return product;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        /// <summary>
        /// Called when a purchase waits for approval (Ask to Buy); this store never defers one.
        /// </summary>
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule
    {
    }

    /// <summary>
    /// The module of the store this app talks to.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        /// <summary>
        /// The store answers as the Android store, whose ids the products are looked up by.
        /// </summary>
        internal const string StoreName = GooglePlay.Name;

        private static StandardPurchasingModule instance;

        private StandardPurchasingModule()
        {
        }

        /// <summary>
        /// For tests only: while true, purchases are paid instead of declined. The game never
        /// sets it.
        /// </summary>
        public static bool ApprovePurchasesForTests { get; set; }

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            if (first == null)
            {
                throw new ArgumentNullException("first");
            }
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// Adds a product; a later product with the same id replaces the earlier one.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeSpecificId = storeIDs == null ? null : storeIDs.IdFor(StandardPurchasingModule.StoreName);
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeSpecificId ?? id, type));
            return this;
        }

        internal IEnumerable<ProductDefinition> Products
        {
            get { return products; }
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Opens the store with the builder's products: OnInitialized, or OnInitializeFailed with
        /// NoProductsAvailable when there are none.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }
            var definitions = builder.Products.ToList();
            if (definitions.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = definitions.Select(d => new Product(d, new ProductMetadata(null, null, 0m)));
            var store = new StandInStore(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// The store behind the controller: it declines payments unless a test approves them, and
        /// keeps approved purchases pending until confirmed.
        /// </summary>
        private sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            private readonly HashSet<string> pendingTransactions = new HashSet<string>();
            private Action<Product> deferredListener;

            public StandInStore(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null)
                {
                    var unknown = new Product(new ProductDefinition(productId, productId, ProductType.Consumable), new ProductMetadata(null, null, 0m));
                    listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!StandardPurchasingModule.ApprovePurchasesForTests)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                var transactionId = Guid.NewGuid().ToString("N");
                product.transactionID = transactionId;
                product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "Store", StandardPurchasingModule.StoreName },
                    { "TransactionID", transactionId },
                    { "ProductID", product.definition.storeSpecificId }
                });
                pendingTransactions.Add(transactionId);
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                {
                    pendingTransactions.Remove(transactionId);
                }
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (product != null && product.transactionID != null)
                {
                    pendingTransactions.Remove(product.transactionID);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                if (this is T)
                {
                    return (T)(object)this;
                }
                return default(T);
            }

            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
                deferredListener = callback;
            }
        }
    }
}
