// Billing stand-in for Unity IAP (UnityEngine.Purchasing) as Purchaser uses it. It initializes with
// the products the builder added; every product reads as not bought and a purchase the game starts
// ends in OnPurchaseFailed. Only a test's own call (UnityPurchasing.Own, UnityPurchasing.Complete)
// makes a product owned or completes a purchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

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
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// Always true in this stub, whereas Unity IAP reads it from the store's product data.
        /// </summary>
        public bool availableToPurchase => true;
        public bool hasReceipt => UnityPurchasing.owned.Contains(definition.id);
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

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
        internal static readonly HashSet<string> owned = new HashSet<string>();
        static Store store;

        /// <summary>
        /// Calls OnInitialized at once and never OnInitializeFailed, whereas Unity IAP initializes
        /// asynchronously and can fail.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            store = new Store { listener = listener, products = builder.products };
            Console.WriteLine("store: initialized with " + string.Join(", ", builder.products.all.Select(p => p.definition.id)));
            listener.OnInitialized(store, store);
        }

        /// <summary>For tests only: the store reports the product as bought from now on.</summary>
        public static void Own(string productId) => owned.Add(productId);

        /// <summary>For tests only: the store completes a purchase of that product.</summary>
        public static PurchaseProcessingResult Complete(string productId)
        {
            Product product = store.products.WithID(productId) ?? new Product { definition = new ProductDefinition { id = productId, storeSpecificId = productId } };
            Own(productId);
            Console.WriteLine("store: purchase completed " + productId);
            return store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            /// <summary>
            /// Every purchase the game starts is declined here, whereas the real store opens its
            /// payment flow.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                Console.WriteLine("store: purchase of " + product.definition.id + " declined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            /// <summary>
            /// The store itself answers for any extension type, so asking for an extension it does
            /// not implement throws InvalidCastException.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            /// <summary>
            /// Replays each owned product through ProcessPurchase and always reports success,
            /// whereas a real restore can fail.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (Product p in products.all.Where(p => p.hasReceipt))
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
                callback(true);
            }
        }
    }
}
