// Stand-in for TacticalAI.MoveToPoint of the AI package: a calm behaviour that walks (or runs) to a
// scene object and, if asked, takes its rotation there.
using GalteVel;
using UnityEngine;

namespace TacticalAI
{
    public class MoveToPoint : CustomAIBehaviour
    {
        public bool ShouldRun { get; set; }

        public bool KeepRotation { get; set; }

        public SceneObjectReference Point { get; set; }

        public override void Initiate()
        {
            base.Initiate();
            if (baseScript.navmeshInterfaceClass)
            {
                baseScript.navmeshInterfaceClass.SetSpeed(ShouldRun ? baseScript.alertSpeed : baseScript.walkSpeed);
            }
        }

        public override void AICycle()
        {
            GameObject point = Point != null ? Point.Object : null;
            if (point == null)
            {
                return;
            }
            TargetVector = point.transform.position;
            if (KeepRotation && baseScript.navmeshInterfaceClass && baseScript.navmeshInterfaceClass.ReachedDestination())
            {
                myTransform.rotation = point.transform.rotation;
            }
        }
    }
}
