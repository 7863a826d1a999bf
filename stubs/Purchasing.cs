// Stand-in for the Unity IAP package (UnityEngine.Purchasing): a store that answers unpaid. Only a test's own
// call sets it to pay (StorePays); then a purchase reaches ProcessPurchase, and Apple's restore hands it back.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }
    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }
    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
    public interface IStoreExtension { }
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        internal static bool StorePays;
        /// <summary>
        /// OnInitialized runs before Initialize returns, whereas the real package reports
        /// initialization later, asynchronously.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly List<Product> bought = new List<Product>();
        public ProductCollection products { get; }
        public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

        /// <summary>
        /// The outcome reaches the listener within this call, and ProcessPurchase's result is
        /// ignored; the real package reports purchases later.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.StorePays) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
            bought.Add(product);
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
        /// <summary>
        /// Every purchase made through this store is replayed, and a product bought twice is
        /// replayed twice, before the callback reports true.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var p in bought) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
            callback(true);
        }
    }
}
