/*
 * Sends the agent toward the last heard noise on each AI cycle, and ends the behaviour when there
 * is no such noise, when the remaining path is shorter than the call-off radius, or when the agent
 * is engaging.
 */
using UnityEngine;

namespace TacticalAI
{
    public class InvestigateSound : CustomAIBehaviour
	{
		private float radiusToCallOffSearch;

        public override void Initiate()
        {
			base.Initiate();
			radiusToCallOffSearch = baseScript.radiusToCallOffSearch;
        }

		public override void AICycle()
		{
			if (!baseScript.lastHeardNoisePos.HasValue || baseScript.navmeshInterfaceClass.GetRemainingDistance () < radiusToCallOffSearch || baseScript.Engaging) {
				KillBehaviour (); // reached where the sound came from or engaging, job done
				return;
			}
			TargetVector = baseScript.lastHeardNoisePos.Value;
		}
    }
}
