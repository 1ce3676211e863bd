// Stand-in for the namespace UnityEngine.Windows (Unity's Windows-only platform API). src imports it
// (AimIKHandler) and calls none of it; this class only makes the namespace exist.
namespace UnityEngine.Windows
{
    public static class CrashReporting
    {
    }
}
