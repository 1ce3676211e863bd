// Stand-in for TacticalAI.AlertAndCheck of the AI package: an alerted character goes to the point it
// was alerted to (or stays), looks around for checkTime seconds and ends.
using UnityEngine;

namespace TacticalAI
{
    public class AlertAndCheck : CustomAIBehaviour
    {
        public float checkTime = 10;

        private Vector3 checkPoint;
        private float endTime;

        public override void Initiate()
        {
            base.Initiate();
            checkPoint = baseScript.lastHeardNoisePos ?? myTransform.position;
            endTime = float.PositiveInfinity;
        }

        public override void AICycle()
        {
            TargetVector = checkPoint;
            bool reached = !baseScript.navmeshInterfaceClass || baseScript.navmeshInterfaceClass.ReachedDestination();
            if (reached && float.IsPositiveInfinity(endTime))
            {
                endTime = Time.time + checkTime;
            }
            if (Time.time >= endTime)
            {
                baseScript.lastHeardNoisePos = null;
                KillBehaviour();
            }
        }
    }
}
