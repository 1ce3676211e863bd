// Not a Unity IAP type: the store's side of the billing stand-in, the player's account at the store.
// Nobody has paid for anything: every purchase is declined. Only a test's own call to Pay makes one
// purchase of a product go through (as a payment or a promo code redeemed at the store would).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StoreAccount
    {
        private static readonly List<string> payments = new List<string>();
        private static readonly HashSet<string> owned = new HashSet<string>();

        /// <summary>The player pays for one purchase of the product: the store delivers it once.</summary>
        public static void Pay(string productId) => payments.Add(productId);

        /// <summary>No payment and nothing owned.</summary>
        public static void Clear()
        {
            payments.Clear();
            owned.Clear();
        }

        internal static bool TakePayment(string productId) => payments.Remove(productId);

        /// <summary>The receipt of a delivered product; a non-consumable one stays the player's.</summary>
        internal static string Deliver(Product product)
        {
            if (product.definition.type == ProductType.NonConsumable)
                owned.Add(product.definition.id);
            return Receipt(product.definition.id);
        }

        /// <summary>The receipt of a non-consumable product the player owns, null for any other.</summary>
        internal static string OwnedReceipt(string productId) => owned.Contains(productId) ? Receipt(productId) : null;

        private static string Receipt(string productId) =>
            "{\"Store\":\"StoreAccount\",\"ProductID\":\"" + productId + "\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\"}";
    }
}
