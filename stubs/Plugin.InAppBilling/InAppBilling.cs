// Stand-in for the Plugin.InAppBilling package (not served by any registry): a store that knows no
// products and answers every purchase unpaid. Only a test's own call (the internal members below)
// may give it products or pay a purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public enum PurchaseState
    {
        Purchased,
        Canceled,
        Failed,
        PaymentPending
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public interface IInAppBillingVerifyPurchase
    {
    }

    public class InAppBillingPurchaseException : Exception
    {
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(ItemType itemType);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null);
        Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, string purchaseToken);
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static bool IsSupported => true;
        public static IInAppBilling Current => Store;

        internal static readonly UnpaidStore Store = new UnpaidStore();
    }

    class UnpaidStore : IInAppBilling
    {
        internal readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        internal bool PayPurchases;
        readonly Dictionary<string, InAppBillingPurchase> _paid = new Dictionary<string, InAppBillingPurchase>();

        /// <summary>
        /// Always answers true without connecting to any store, and itemType is ignored.
        /// </summary>
        public Task<bool> ConnectAsync(ItemType itemType) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            return Task.FromResult(productIds.Where(Prices.ContainsKey)
                .Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = Prices[id] }));
        }

        /// <summary>
        /// payload and verifyPurchase are ignored, so no verification is run before the purchase is
        /// returned.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            var purchase = new InAppBillingPurchase { ProductId = productId, PurchaseToken = Guid.NewGuid().ToString(), State = PurchaseState.Failed };
            if (PayPurchases)
            {
                purchase.State = PurchaseState.Purchased;
                _paid[purchase.PurchaseToken] = purchase;
            }
            return Task.FromResult(purchase);
        }

        public Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            _paid.TryGetValue(purchaseToken ?? "", out var purchase);
            _paid.Remove(purchaseToken ?? "");
            return Task.FromResult(purchase?.ProductId == productId ? purchase : null);
        }
    }
}
