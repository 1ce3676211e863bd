// Stand-in for TacticalAI.WanderBehaviour of the AI package: a calm behaviour that walks to random
// points around its anchor (a scene object, else the place where it started).
using GalteVel;
using UnityEngine;

namespace TacticalAI
{
    public class WanderBehaviour : CustomAIBehaviour
    {
        private SceneObjectReference anchor;
        private Vector3? startPosition;
        private bool havePoint;

        public void SetNewWanterTarget(SceneObjectReference newAnchor)
        {
            anchor = newAnchor;
            havePoint = false;
        }

        public override void Initiate()
        {
            base.Initiate();
            if (!startPosition.HasValue)
            {
                startPosition = myTransform.position;
            }
            havePoint = false;
        }

        public override void AICycle()
        {
            NavmeshInterface navmesh = baseScript.navmeshInterfaceClass;
            if (havePoint && navmesh && navmesh.GetRemainingDistance() >= baseScript.GetDistToChooseNewWanderPoint())
            {
                return;
            }
            GameObject anchorObject = anchor != null ? anchor.Object : null;
            Vector3 origin = anchorObject ? anchorObject.transform.position : startPosition.Value;
            float diameter = baseScript.GetWanderDiameter();
            TargetVector = new Vector3(origin.x + (Random.value - 0.5f) * diameter, origin.y, origin.z + (Random.value - 0.5f) * diameter);
            havePoint = true;
        }
    }
}
