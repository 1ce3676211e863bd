// Stand-in for UnityEngine.Purchasing.IAPListener (Unity IAP's codeless listener component); the game only
// names the type.
namespace UnityEngine.Purchasing
{
    public class IAPListener : MonoBehaviour
    {
    }
}
