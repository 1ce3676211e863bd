// Stand-in for Unity IAP's receipt types (UnityEngine.Purchasing.Security.IPurchaseReceipt and
// IAPSecurityException, thrown for a receipt that is refused).
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }

        DateTime purchaseDate { get; }

        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }
}
