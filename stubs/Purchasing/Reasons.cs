// Stand-in for Unity IAP's answers (UnityEngine.Purchasing.InitializationFailureReason,
// PurchaseFailureReason, PurchaseProcessingResult).
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }
}
