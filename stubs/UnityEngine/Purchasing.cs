// Stand-in for the Unity engine's in-app purchasing (UnityEngine.Purchasing): a store that answers
// "not paid". Products have no receipt and InitiatePurchase fails (PaymentDeclined) through
// IStoreListener.OnPurchaseFailed, unless a test marked the product paid (TestStore.MarkPaid).
// A product's price and currency come from the store's catalogue (two sample prices).
// Callbacks come on the next frame, as from a real store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Call911.Tests")]

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    /// <summary>Test hook: only tests call this, to make a product count as paid.</summary>
    internal static class TestStore
    {
        internal static readonly HashSet<string> paid = new HashSet<string>();
        internal static void MarkPaid(string productId) => paid.Add(productId);
        internal static void Clear() => paid.Clear();
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type, ProductMetadata metadata) { this.id = id; this.type = type; this.metadata = metadata; }
        internal readonly ProductMetadata metadata;
        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(decimal price, string currency) { localizedPrice = price; isoCurrencyCode = currency; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = definition.metadata;
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true in this stub, whereas in Unity this flag comes from the store and can be
        /// false for products the store does not offer.
        /// </summary>
        public bool availableToPurchase => true;
        public bool hasReceipt => TestStore.paid.Contains(definition.id);
    }

    public class ProductCollection
    {
        readonly List<Product> products;
        internal ProductCollection(IEnumerable<Product> products) { this.products = products.ToList(); }
        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        /// <summary>
        /// The purchasing modules passed in are ignored; each call returns a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        /// <summary>The store's catalogue: price and currency by product id.</summary>
        static readonly Dictionary<string, ProductMetadata> catalogue = new Dictionary<string, ProductMetadata>
        {
            ["first_response_dlc"] = new ProductMetadata(1.99m, "USD"),
            ["special_resources_dlc"] = new ProductMetadata(2.99m, "USD"),
        };

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // Ids missing from the catalogue are dropped silently, unlike Unity, which keeps every
            // definition added here.
            if (catalogue.TryGetValue(id, out ProductMetadata metadata))
                definitions.Add(new ProductDefinition(id, type, metadata));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Calls listener.OnInitialized on the next frame with the configured products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener, builder.definitions.Select(d => new Product(d)));
            // OnInitialized is always called, even with no products; Unity reports that case
            // through OnInitializeFailed with NoProductsAvailable.
            Engine.Later(() => listener.OnInitialized(controller, controller));
        }

        class Controller : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            public Controller(IStoreListener listener, IEnumerable<Product> products) { this.listener = listener; this.products = new ProductCollection(products); }
            public ProductCollection products { get; }
            public void InitiatePurchase(Product product)
            {
                Engine.Later(() =>
                {
                    if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    else if (product.hasReceipt) listener.ProcessPurchase(new PurchaseEventArgs(product));
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }
    }
}
