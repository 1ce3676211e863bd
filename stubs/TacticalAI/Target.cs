// Stand-in for TacticalAI.Target of the AI package: a point that the AI can see and attack,
// registered with the ControllerScript while it is enabled.
using UnityEngine;

namespace TacticalAI
{
    public class Target : MonoBehaviour
    {
        public TargetScript targetScript;

        private void Awake()
        {
            if (!targetScript)
            {
                targetScript = GetComponentInParent<TargetScript>();
            }
        }

        private void OnEnable()
        {
            ControllerScript.Register(this);
        }

        private void OnDisable()
        {
            ControllerScript.Unregister(this);
        }
    }
}
