// Stand-in for UnityEngine.Purchasing.PurchaseEventArgs (Unity IAP): the product that the store has sold.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }
}
