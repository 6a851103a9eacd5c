// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that never charges; only a test's ApproveNextPurchase lets a purchase through.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable }
    /// <summary>
    /// Unity also has Pending; here the value ProcessPurchase returns is never read.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreExtension { }
    public interface IPurchasingModule { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule { public static StandardPurchasingModule Instance() => new StandardPurchasingModule(); }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        /// <summary>
        /// The modules are ignored; Unity's builder takes its store from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        /// <summary>
        /// The product type is dropped; Unity uses it to tell consumables from non-consumables and
        /// subscriptions.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition(id) });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductDefinition(string id) => this.id = storeSpecificId = id;
    }

    // Every product is offered at the same test price.
    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "$1.99";
        public decimal localizedPrice { get; } = 1.99m;
        public string isoCurrencyCode { get; } = "USD";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal List<Product> all;
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) => purchasedProduct = p;
    }

    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static readonly HashSet<string> approved = new HashSet<string>();
        static int transactions;
        static void Log(string s) => Console.Error.WriteLine("[Purchasing] " + s);
        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            Log("initialized with " + builder.products.Count + " products");
            // Initialization succeeds at once, inside this call, and OnInitializeFailed is never
            // called; Unity answers later, once the store has replied.
            storeListener.OnInitialized(new Store { products = new ProductCollection { all = builder.products } }, new Store());
        }
        // Test entry point: the next purchase of this product is paid, so ProcessPurchase runs for it.
        public static void ApproveNextPurchase(string productId) => approved.Add(productId);
        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public ProductCollection products { get; set; }
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// Restoring succeeds at once and replays no earlier purchases.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { Log("restore: nothing to restore"); callback(true); }
            public void InitiatePurchase(Product product)
            {
                if (!approved.Remove(product.definition.id))
                {
                    Log("purchase of " + product.definition.id + " not paid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "T" + ++transactions;
                Log("purchase of " + product.definition.id + " approved, transaction " + product.transactionID);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
