/*
 * On each AI cycle, sends the agent at a known target once the remaining path is within the
 * call-off radius, and stops the agent in place when no target is known; in other cases the
 * current destination stays unchanged.
 */
using UnityEngine;

namespace TacticalAI
{
    public class Search : CustomAIBehaviour
    {
        private float radiusToCallOffSearch;

        public override void Initiate()
        {
            base.Initiate();
            radiusToCallOffSearch = baseScript.radiusToCallOffSearch;
        }

        public override void AICycle()
        {
            if (baseScript.targetTransform && baseScript.navmeshInterfaceClass.GetRemainingDistance () < radiusToCallOffSearch) {
				TargetVector = baseScript.targetTransform.position;
				return;
            }
            if (!baseScript.targetTransform) {
                TargetVector = myTransform.position;// stop moving
            }
		}
    }
}
