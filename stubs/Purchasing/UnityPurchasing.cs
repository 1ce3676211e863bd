// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP): initializes a listener with the
// configured products. The store is StoreAccount: a purchase goes through only where it holds a payment;
// payments made outside the game are delivered at initialization, as the store does.
using System.Linq;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var controller = new Store(listener, builder);
            // The listener hears of initialization at once, within this call, while Unity IAP
            // answers asynchronously once the store has replied.
            listener.OnInitialized(controller, controller);
            foreach (Product product in controller.products.all)
                while (StoreAccount.TakePayment(product.definition.id))
                    controller.Deliver(product);
        }

        private sealed class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public Store(IStoreListener listener, ConfigurationBuilder builder)
            {
                this.listener = listener;
                products = new ProductCollection(builder.products
                    .Select(x => new Product(new ProductDefinition(x.id, x.type), x.title, x.description, x.price)
                    {
                        receipt = StoreAccount.OwnedReceipt(x.id)
                    })
                    .ToArray());
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), null, null, null),
                        PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!StoreAccount.TakePayment(productId))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Deliver(product);
            }

            public void Deliver(Product product)
            {
                product.receipt = StoreAccount.Deliver(product);
                // The answer from ProcessPurchase is ignored here, while Unity IAP keeps a Pending
                // purchase and delivers it again later.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
