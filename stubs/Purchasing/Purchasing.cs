// Stand-in for UnityEngine.Purchasing (Unity IAP; the store is not on this machine): the members
// PurchaseManager calls. Initialize answers OnInitialized at once with the builder's products; a
// purchase answers unpaid (OnPurchaseFailed) unless a test marked the product paid through
// StandIn.Store.MarkPaid; Apple's restore finds nothing. No network, no key.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        SignatureInvalid,
        PaymentDeclined,
        Unknown
    }

    /// <summary>The stand-in store never fails to initialize.</summary>
    public enum InitializationFailureReason
    {
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IStoreConfiguration
    {
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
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

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            this.products = products.ToList();
        }

        /// <summary>The product with the id, or null.</summary>
        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }

        /// <summary>The Google Play configuration (the only one the stand-in has).</summary>
        public T Configure<T>() where T : IStoreConfiguration
        {
            return (T)(object)googlePlay;
        }
    }

    /// <summary>The key goes nowhere: receipts are checked by the stand-in's validator (the tangles hold no key).</summary>
    internal class GooglePlayConfiguration : IGooglePlayConfiguration
    {
        public void SetPublicKey(string key)
        {
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers at once: OnInitialized with a controller holding the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.products.Select(d => new Product(d)));
            listener.OnInitialized(controller, new ExtensionProvider());
        }
    }

    /// <summary>
    /// The store's side of a purchase: unpaid unless StandIn.Store marked the product paid for its
    /// next purchase; then ProcessPurchase gets a receipt the stand-in issued.
    /// </summary>
    internal class StoreController : IStoreController
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StoreController(IStoreListener listener, IEnumerable<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            if (!StandIn.Store.TakePaid(productId))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = StandIn.Store.NewTransactionId();
            product.receipt = StandIn.Store.IssueReceipt(productId, product.transactionID);
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        /// <summary>Nothing waits on it: the stand-in store delivers a purchase once.</summary>
        public void ConfirmPendingPurchase(Product product)
        {
        }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
        readonly AppleExtensions apple = new AppleExtensions();

        /// <summary>The Apple extensions (the only ones the stand-in has).</summary>
        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)apple;
        }
    }

    /// <summary>Restore finds nothing: the callback gets false.</summary>
    internal class AppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(false);
        }
    }
}
