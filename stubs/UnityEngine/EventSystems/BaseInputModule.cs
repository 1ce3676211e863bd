// Stand-in for UnityEngine.EventSystems.BaseInputModule and StandaloneInputModule (Unity's engine is
// not here). No device is read: whoever stands in for a touch calls the handlers itself.
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public class StandaloneInputModule : BaseInputModule
    {
    }
}
