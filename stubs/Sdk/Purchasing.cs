// Stand-in for the Unity IAP billing SDK (UnityEngine.Purchasing), which is not rebuilt: it
// initialises with the products the builder names, every purchase answers unpaid through
// OnPurchaseFailed, and a restore finds nothing. Only a test's own call to PayNextPurchase makes
// the next purchase pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class ProductMetadata
    {
        public string localizedTitle, localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
        public override string ToString() { return definition.id; }
    }

    public class ProductCollection
    {
        internal List<Product> m_products = new List<Product>();
        public Product WithID(string id) { return m_products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal List<Product> m_products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The title is the id and the price is the text N/A, whereas Unity IAP takes both from
            // the store.
            m_products.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = id },
                metadata = new ProductMetadata { localizedTitle = id, localizedPriceString = "N/A" }
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool s_payNext;

        /// <summary>For a test's own call only: the next purchase pays.</summary>
        public static void PayNextPurchase() { s_payNext = true; }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener m_listener;
            public ProductCollection products { get; } = new ProductCollection();

            /// <summary>
            /// The listener is answered before InitiatePurchase returns, while Unity IAP reports
            /// the outcome later, once the store replies.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (s_payNext)
                {
                    s_payNext = false;
                    Player.Report("purchase: " + product.definition.id + " paid");
                    m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    return;
                }
                Player.Report("purchase: " + product.definition.id + " failed, unpaid");
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            public void RestoreTransactions(Action<bool> callback)
            {
                Player.Report("purchase: restore found nothing");
                callback(false);
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { m_listener = listener };
            store.products.m_products.AddRange(builder.m_products);
            // Calls OnInitialized before Initialize returns, passing one object as both controller
            // and extensions; Unity IAP finishes initialising later, once the store has answered.
            listener.OnInitialized(store, store);
        }
    }
}
