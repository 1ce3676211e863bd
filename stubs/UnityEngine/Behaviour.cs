// Stand-in for UnityEngine.Behaviour (Unity's engine is not here): a component that can be switched
// on and off; a MonoBehaviour gets OnEnable/OnDisable when that changes on an active object.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                    return;
                enabledField = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                    Host.Sync(behaviour, true);
            }
        }

        public bool isActiveAndEnabled => enabledField && gameObject != null && gameObject.activeInHierarchy;
    }
}
