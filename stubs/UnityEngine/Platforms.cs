// Stand-in for the Unity engine (not the engine itself): the app store's billing, which answers
// unpaid; only a test's own call lets a purchase pay. The other namespaces that the scripts import.
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class Product
    {
        public string id;
        public string receipt;
        public string transactionID;
    }

    public class PurchaseEventArgs { public Product purchasedProduct; }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        static string payToken;

        // For tests only: the next purchase pays, with a store receipt that carries this token.
        public static void PayNextPurchase(string purchaseToken) => payToken = purchaseToken;

        public static void InitiatePurchase(IStoreListener listener, string productId)
        {
            var product = new Product { id = productId };
            if (payToken == null)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = "order-" + productId;
            string json = JsonSerializer.Serialize(new { purchaseState = 0, purchaseToken = payToken, orderId = product.transactionID });
            product.receipt = JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = product.transactionID, Payload = JsonSerializer.Serialize(new { json }) });
            payToken = null;
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement { public static bool isInitialized; }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today, Week, AllTime }
}
