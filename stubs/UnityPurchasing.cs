// Заглушка Unity IAP: магазин не продаёт, пока тест сам не включит оплату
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
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IExtensionProvider
    {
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
        void InitiatePurchase(string productId);
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool hasReceipt;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public class UnityPurchasing : IStoreController, IExtensionProvider
    {
        public static bool paid; //оплату включает только тест
        IStoreListener listener;

        public ProductCollection products { get; private set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization succeeds synchronously inside Initialize, with a receipt only when
            // paid is set; Unity IAP initializes asynchronously and can report OnInitializeFailed.
            builder.products.all.ForEach(p => p.hasReceipt = paid);
            UnityPurchasing store = new UnityPurchasing { listener = listener, products = builder.products };
            listener.OnInitialized(store, store);
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            // The purchase succeeds or fails synchronously within InitiatePurchase, depending only
            // on paid, and ProcessPurchase's result is ignored.
            if (paid)
            {
                product.hasReceipt = true;
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
