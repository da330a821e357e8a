// Stand-in for the Unity engine (not the engine itself): the app store's billing, which answers
// unpaid; only a test's own call lets a purchase pay. The other namespaces that the scripts import.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class ProductDefinition { public string id; }

    public class Product
    {
        public ProductDefinition definition;
        public string receipt;
    }

    public class PurchaseEventArgs { public Product purchasedProduct; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController { void InitiatePurchase(string productId); }
    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> products = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static string payToken;

        // For tests only: the next purchase pays, with a store receipt that carries this token.
        public static void PayNextPurchase(string purchaseToken) => payToken = purchaseToken;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Listeners get null extensions here, where Unity IAP passes a provider object.
            if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(new Store { listener = listener }, null);
        }

        class Store : IStoreController
        {
            public IStoreListener listener;

            /// <summary>
            /// The answer comes at once, inside this call, and is a decline unless PayNextPurchase
            /// set a token; Unity IAP answers later, after the store's own purchase flow.
            /// </summary>
            public void InitiatePurchase(string productId)
            {
                var product = new Product { definition = new ProductDefinition { id = productId } };
                if (payToken == null)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string order = "order-" + productId;
                string json = JsonSerializer.Serialize(new { purchaseState = 0, purchaseToken = payToken, orderId = order });
                product.receipt = JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = order, Payload = JsonSerializer.Serialize(new { json }) });
                payToken = null;
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement { }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { }
}
