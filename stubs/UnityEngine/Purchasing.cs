// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service. The store initializes with
// the products it is given; every purchase fails as unpaid. Only a test's own call to
// UnityPurchasing.PayNextPurchase makes the next purchase succeed.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition d)
        {
            definition = d;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product[] all { get { return list.ToArray(); } }

        public Product WithID(string id)
        {
            return list.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product p)
        {
            purchasedProduct = p;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule
    {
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

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool payNext;

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void PayNextPurchase()
        {
            payNext = true;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Controller c = new Controller(listener);
            foreach (ProductDefinition d in builder.products)
                c.products.list.Add(new Product(d));
            // This stub reports before Initialize returns, while Unity IAP reports initialization
            // asynchronously.
            listener.OnInitialized(c, new Extensions());
        }

        class Extensions : IExtensionProvider { }

        class Controller : IStoreController
        {
            readonly IStoreListener listener;
            readonly ProductCollection mProducts = new ProductCollection();
            int transactions;

            public Controller(IStoreListener l)
            {
                listener = l;
            }

            public ProductCollection products { get { return mProducts; } }

            public void InitiatePurchase(string productId)
            {
                InitiatePurchase(mProducts.WithID(productId));
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                    return;
                if (!payNext)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                payNext = false;
                product.transactionID = "T" + (++transactions);
                // The result is ignored: in this stub a Pending purchase is never delivered again,
                // while Unity IAP keeps it and hands it back until confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public void ConfirmPendingPurchase(Product product) { }
        }
    }
}
