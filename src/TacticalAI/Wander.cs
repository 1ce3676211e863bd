/*
 * On each AI cycle, picks a random destination around the key transform, or around the agent if
 * there is none, and picks a new one once the path is computed and the remaining distance drops
 * below baseScript's threshold.
 */
using UnityEngine;

namespace TacticalAI
{
    public class Wander : CustomAIBehaviour
    {
        private bool haveCurrentWanderPoint;

        public override void AICycle()
        {
            if (!haveCurrentWanderPoint) {
				if (!baseScript.keyTransform) {
					TargetVector = FindDestinationWithinRadius (myTransform.position);
				}
                else 
				{
					TargetVector = FindDestinationWithinRadius (baseScript.keyTransform.position);
				}
				haveCurrentWanderPoint = true;
			}
			else if(!baseScript.navmeshInterfaceClass.PathPending () && baseScript.navmeshInterfaceClass.GetRemainingDistance () < baseScript.GetDistToChooseNewWanderPoint ())
			{
				haveCurrentWanderPoint = false;
			}
		}
        public Vector3 FindDestinationWithinRadius(Vector3 originPos)
        {
            // x and z are each offset by up to half the wander diameter either way, so the point
            // lies in a square at the origin's height.
            return new Vector3(originPos.x + (Random.value - 0.5f) * baseScript.GetWanderDiameter(), originPos.y, originPos.z + (Random.value - 0.5f) * baseScript.GetWanderDiameter());
        }
    }
}
