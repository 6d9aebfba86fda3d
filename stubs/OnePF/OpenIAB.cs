// Stand-in for the OpenIAB (OnePF) billing plug-in: the store answers unpaid. An inventory query answers the
// SKUs asked for, every purchase is refused by the store, a restore finds nothing. Only a test's own call
// (PayNextPurchase) makes the next purchase of a SKU pay, as the store would after the player paid.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public class Purchase
    {
        public string Sku { get; internal set; }
        public string AppstoreName { get; internal set; }
        public string OrderId { get; internal set; }
    }

    public class SkuDetails
    {
        public string Sku { get; internal set; }
        public string Price { get; internal set; }
        public string PriceValue { get; internal set; }
        public string CurrencyCode { get; internal set; }
    }

    public class Inventory
    {
        readonly Dictionary<string, SkuDetails> details = new Dictionary<string, SkuDetails>();
        readonly List<Purchase> purchases = new List<Purchase>();

        internal Inventory(IEnumerable<string> skus, IEnumerable<Purchase> owned)
        {
            // Every SKU asked for gets the same fixed price of $0.99 in USD in this stub, unlike
            // the real store, which reports each product's own listed price.
            foreach (var sku in skus) details[sku] = new SkuDetails { Sku = sku, Price = "$0.99", PriceValue = "0.99", CurrencyCode = "USD" };
            purchases.AddRange(owned);
        }

        public SkuDetails GetSkuDetails(string sku) { SkuDetails d; return details.TryGetValue(sku, out d) ? d : null; }

        public List<Purchase> GetAllPurchases() { return new List<Purchase>(purchases); }
    }

    public static class OpenIABEventManager
    {
        public static event Action<Inventory> queryInventorySucceededEvent = i => { };
        public static event Action<Purchase> purchaseSucceededEvent = p => { };
        public static event Action<int, string> purchaseFailedEvent = (c, m) => { };
        public static event Action<Purchase> consumePurchaseSucceededEvent = p => { };
        public static event Action restoreSucceededEvent = () => { };
        public static event Action<string> restoreFailedEvent = m => { };

        // A new start of the plug-in: the listeners of an earlier session are gone.
        internal static void Reset()
        {
            queryInventorySucceededEvent = i => { };
            purchaseSucceededEvent = p => { };
            purchaseFailedEvent = (c, m) => { };
            consumePurchaseSucceededEvent = p => { };
            restoreSucceededEvent = () => { };
            restoreFailedEvent = m => { };
        }

        internal static void QueryInventorySucceeded(Inventory i) { queryInventorySucceededEvent(i); }
        internal static void PurchaseSucceeded(Purchase p) { purchaseSucceededEvent(p); }
        internal static void PurchaseFailed(int code, string message) { purchaseFailedEvent(code, message); }
        internal static void ConsumePurchaseSucceeded(Purchase p) { consumePurchaseSucceededEvent(p); }
        internal static void RestoreFailed(string message) { restoreFailedEvent(message); }
    }

    public static class OpenIAB
    {
        public const string STORE = "com.google.play";
        static readonly HashSet<string> paidNext = new HashSet<string>();
        static readonly List<Purchase> owned = new List<Purchase>();

        // The test's own call: the player has paid for the next purchase of this SKU.
        public static void PayNextPurchase(string sku) { paidNext.Add(sku); }

        public static void init()
        {
            OpenIABEventManager.Reset();
            paidNext.Clear();
            owned.Clear();
        }

        public static void queryInventory(string[] skus)
        {
            // The success event is raised inside this call, and a query never fails, whereas the
            // real plug-in reports the store's answer later, through a message from the native
            // side.
            OpenIABEventManager.QueryInventorySucceeded(new Inventory(skus, owned));
        }

        public static void purchaseProduct(string sku)
        {
            if (!paidNext.Remove(sku))
            {
                Console.WriteLine("Store: purchase of " + sku + " refused");
                OpenIABEventManager.PurchaseFailed(-1005, "The store refused the purchase: not paid");
                return;
            }
            var purchase = new Purchase { Sku = sku, AppstoreName = STORE, OrderId = Guid.NewGuid().ToString() };
            owned.Add(purchase);
            OpenIABEventManager.PurchaseSucceeded(purchase);
        }

        public static void consumeProduct(Purchase purchase)
        {
            owned.Remove(purchase);
            OpenIABEventManager.ConsumePurchaseSucceeded(purchase);
        }

        public static void restoreTransactions()
        {
            OpenIABEventManager.RestoreFailed("No transactions to restore");
        }
    }
}
