// Stand-in for UnityEngine.Purchasing.Security.CrossPlatformValidator (Unity IAP's receipt validator).
// It holds no store key, so no receipt can be proven: every receipt is refused.
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("No store key to check the receipt against");
        }
    }
}
