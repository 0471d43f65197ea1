// Stands in for Xamarin.InAppBilling (Google Play in-app billing), which needs the Play Store: nothing can be bought here, so the player stays unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Xamarin.InAppBilling
{
    public static class ItemType
    {
        public const string Product = "inapp";
    }

    public class Product
    {
        public string ProductId { get; set; }
    }

    public class Purchase
    {
        public string ProductId { get; set; }
    }

    public class InAppBillingServiceConnection
    {
        public InAppBillingServiceConnection(Activity activity, string publicKey) { }

        public event Action OnConnected;

        public bool Connected { get; private set; }

        /// <summary>
        /// Null until the first connection; kept afterwards.
        /// </summary>
        public InAppBillingHandler BillingHandler { get; private set; }

        public void Connect()
        {
            Console.WriteLine("Billing: connected");
            Connected = true;
            BillingHandler ??= new InAppBillingHandler();
            OnConnected?.Invoke();
        }

        public void Disconnect()
        {
            Console.WriteLine("Billing: disconnected");
            Connected = false;
        }
    }

    public class InAppBillingHandler
    {
        /// <summary>
        /// Google Play's BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE.
        /// </summary>
        const int BillingUnavailable = 3;

        readonly List<Purchase> purchases = new List<Purchase>();

        public event Action<int, string> OnProductPurchasedError;
        public event Action<string> InAppBillingProcesingError;

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skus, string itemType)
        {
            Console.WriteLine("Billing: inventory " + string.Join(", ", skus));
            IList<Product> products = skus.Select(sku => new Product { ProductId = sku }).ToList();
            return Task.FromResult(products);
        }

        /// <summary>
        /// Only purchases a test has added: no purchase can be made on this machine.
        /// </summary>
        public IList<Purchase> GetPurchases(string itemType)
        {
            return purchases.ToList();
        }

        /// <summary>
        /// For tests only: records a purchase as if the player had bought the product.
        /// </summary>
        public void AddPurchase(string productId)
        {
            purchases.Add(new Purchase { ProductId = productId });
        }

        /// <summary>
        /// There is no Play Store to pay through, so the request fails.
        /// </summary>
        public void BuyProduct(Product product)
        {
            Console.WriteLine("Billing: purchase of " + product.ProductId + " requested; billing unavailable");
            OnProductPurchasedError?.Invoke(BillingUnavailable, product.ProductId);
        }

        /// <summary>
        /// No purchase flow runs here, so no result comes back to take in.
        /// </summary>
        public void HandleActivityResult(int requestCode, Result resultCode, Intent data) { }
    }
}
