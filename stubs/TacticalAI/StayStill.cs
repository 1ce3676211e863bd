// Stand-in for TacticalAI.StayStill of the AI package: a calm behaviour that stands where it is, or at
// its target scene object with the object's rotation.
using GalteVel;
using UnityEngine;

namespace TacticalAI
{
    public class StayStill : CustomAIBehaviour
    {
        public SceneObjectReference Target { get; set; }

        public override void AICycle()
        {
            GameObject point = Target != null ? Target.Object : null;
            if (point == null)
            {
                return;
            }
            TargetVector = point.transform.position;
            if (baseScript.navmeshInterfaceClass && baseScript.navmeshInterfaceClass.ReachedDestination())
            {
                myTransform.rotation = point.transform.rotation;
            }
        }
    }
}
