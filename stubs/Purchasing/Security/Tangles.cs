// Stand-in for the key classes that Unity IAP's obfuscator generates into a game
// (UnityEngine.Purchasing.Security.GooglePlayTangle and AppleTangle). No store key is here: both are empty.
namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
