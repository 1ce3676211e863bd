/*
 * Runs an agent in combat. Each frame it chases a visible target that is more than 25 units away
 * and counts down the timers for charging without cover and for dodging. Each AI cycle it alerts
 * nearby idle allies, then picks or holds a cover spot and sends the agent to the spot's hiding or
 * firing point. SetCover either claims a static node or registers a dynamic spot with the
 * controller, and LeaveCover releases whichever was claimed; LeaveCover also runs when the
 * behaviour ends. Once the agent reaches cover, a coroutine keeps it there for a random span and
 * leaves early if the spot stops shielding it from the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TacticalAI
{
    public class BattleBehaviour : CustomAIBehaviour
    {
        private bool foundDynamicCover;
        /// <summary>
        /// timeTilNoCoverCharge counts down while no cover is held, and once it drops below zero
        /// the agent may move without cover. distToCallForHelp is compared squared, so allies
        /// within 35 units are alerted.
        /// </summary>
        private float timeTilNoCoverCharge, distToCallForHelp = 35;
        /// <summary>
        /// Initiate replaces these defaults; minDistToTargetIfNotInCover is then held as a squared
        /// distance.
        /// </summary>
        private float maxTimeInCover = 10, minTimeInCover = 5, minDistToTargetIfNotInCover = 5, maxTimeTilNoCoverCharge = 3;
        private bool isTooFar;
        /// <summary>
        /// A buffer that CallForHelp fills with allied targets and reuses on every call.
        /// </summary>
        private List<Target> targets = new List<Target>();
        private static readonly float defaultTimeToFindCover = 5;
        /// <summary>
        /// Counts down in unscaled time; if it passes zero while the agent has no cover, a dodge is
        /// tried instead of waiting longer.
        /// </summary>
        private float timeToFindCover;

        public override void Initiate()
        {
            base.Initiate();
            maxTimeInCover = baseScript.maxTimeInCover;
            minTimeInCover = baseScript.minTimeInCover;
            int range = 25;
            // Squared so it can be compared with sqrMagnitude: 25*25 = 625, so a target more than
            // 25 units away counts as too far.
            minDistToTargetIfNotInCover = range*range;
            timeTilNoCoverCharge = maxTimeTilNoCoverCharge;
            timeToFindCover = defaultTimeToFindCover;
        }

        public override void OnEndBehaviour()
        {
            // Releases any claimed node or dynamic spot so it is not left occupied after the
            // behaviour stops.
            LeaveCover();
        }

        private void CallForHelp()
        {
            List<Target> targetList = baseScript.TargetScript.EnemyTargets;
            // Each ally that has no current target and stands within range is made to notice every
            // enemy this agent knows of.
            ControllerScript.CurrentController.GetCurrentTargetsWighIDs(baseScript.GetAlliedIDs(), targets);

            // 35 becomes 1225, which is compared against the squared distance.
            float distPow2 = distToCallForHelp * distToCallForHelp;

            for (int i = 0; i < targets.Count; i++)
            {
                Target allyTarget = targets[i];

                if(allyTarget != null && allyTarget.targetScript != null && !allyTarget.targetScript.targetObjectTransform && ((transform.position - allyTarget.transform.position).sqrMagnitude < distPow2))
                {
                    foreach (Target enemyTarget in targetList){
                        allyTarget.targetScript.NoticeATarget(enemyTarget, true);
                    }
                } 
            }
        }

        public override void EachFrame()
        {
            bool enemyVisible = baseScript.targetTransform;
            if (enemyVisible) 
			{
				Vector3 myPos = transform.position;
                Vector3 distVect = myPos - baseScript.targetTransform.position;
                bool newTooFar = distVect.sqrMagnitude > minDistToTargetIfNotInCover;
                // When the target comes back within range, the destination is reset to the current
                // position, which ends the chase set below.
                if (isTooFar && !newTooFar)
                {
                    TargetVector = myPos;
                }
				isTooFar = newTooFar;
			} 
            else 
            {
                isTooFar = false;
            }

			// While the target is out of range but visible, the agent runs at alert speed straight
			// at it and faces it; AICycle returns early in this state, so cover logic does not
			// override this.
			if (isTooFar && enemyVisible) {
                baseScript.animationScript.SetEngaging();
				baseScript.navmeshInterfaceClass.SetSpeed(baseScript.alertSpeed);
				TargetVector = baseScript.targetTransform.position;
				transform.LookAt (TargetVector);
			}
			// Counts down only while no cover is held; SetCover refills it to 3 seconds.
			if (!baseScript.currentCoverNodeScript && !foundDynamicCover)
            {
				timeTilNoCoverCharge -= Time.deltaTime;
            }
            baseScript.animationScript.SetEngaging();
            timeToFindCover -= Time.unscaledDeltaTime;
            bool haveCover = baseScript.HaveCover();
            // Example: after 5 unscaled seconds without cover, a dodge is forced if the target is
            // near; if it is too far, the dodge happens only when Random.value exceeds 0.7, about
            // 30% of the time. The timer restarts either way.
            if(timeToFindCover < 0 && !haveCover && baseScript.CanTryDodge)
            {
                if(!isTooFar || (isTooFar && Random.value > 0.7f))
                baseScript.ForceDodge(false);
                timeToFindCover = defaultTimeToFindCover;
                return;
            }
            if (haveCover)
            {
                timeToFindCover = defaultTimeToFindCover;
            }

		}

		// move to cover in battle
		public override void AICycle()
		{
            if (isTooFar)
            {
                return;
            }
            // The behaviour ends when baseScript holds no cover position.
            if(!baseScript.currentCoverNodePos.HasValue)
            {
                KillBehaviour();
                return;
            }
			CallForHelp (); // call allies for targets
            if (coverFinderScript)
            {
                // In basic cover, if the agent is firing and is meant to fire from cover, it heads
                // for the firing point; in every other case it heads for the hiding point.
                if (!baseScript.useAdvancedCover && gunScript.IsFiring() && baseScript.shouldFireFromCover)
                {
                    TargetVector = baseScript.currentCoverNodeFiringPos;
                }
                else
                {
                    TargetVector = baseScript.currentCoverNodePos.Value;
                }

                Target currentTarget = baseScript.TargetScript.currentEnemyTarget;
                // Against targets flagged this way the agent dodges and skips cover handling for
                // this cycle.
                if (currentTarget != null && currentTarget.targetScript.dontUseCoversAgainstThis)
                {
                    baseScript.ForceDodge(false);
                    return;
                }

                if (foundDynamicCover || baseScript.currentCoverNodeScript)
                {
                    // A partial path means the spot cannot be reached, so the cover is released.
                    if (baseScript.navmeshInterfaceClass.PathPartial())
                    {
                        LeaveCover();
                    }

                    // inCover guards the coroutine start, so only one stay timer begins per
                    // arrival until LeaveCover clears the flag.
                    if (!baseScript.inCover && baseScript.navmeshInterfaceClass.ReachedDestination ()) 
					{
						baseScript.inCover = true;
						StartCoroutine (SetTimeToLeaveCover (Random.Range (minTimeInCover, maxTimeInCover)));
					}
				}
                else
                {
                    CoverData coverFound = coverFinderScript.FindCover(baseScript.targetTransform, baseScript.keyTransform);

                    if(coverFound.foundCover)
                    {
                        
                    	SetCover(coverFound.hidingPosition, coverFound.firingPosition, coverFound.isDynamicCover, coverFound.coverNodeScript);
                        if (soundScript)
                            soundScript.PlayCoverAudio();
                    }
                    else if (baseScript.targetTransform && timeTilNoCoverCharge < 0) //could not find cover
                    {
                        // No cover was found and the no-cover timer has run out, so a destination
                        // is chosen without cover.
                        NoCoverFindDest();
                    }
                }
            }
            else if (baseScript.targetTransform && timeTilNoCoverCharge < 0) //could not find cover
            {
                NoCoverFindDest();
            }
        }

        private void NoCoverFindDest()
        {
            // Linecast returns true when something on layerMask blocks the line from the eyes to
            // the target. The agent moves toward a target that is beyond 25 units or out of sight;
            // otherwise it stays where it is.
            if (Vector3.SqrMagnitude(myTransform.position - baseScript.targetTransform.position) > minDistToTargetIfNotInCover || Physics.Linecast(baseScript.GetEyePos(), baseScript.targetTransform.position, layerMask)) //too far or no target in view
            {
                TargetVector = baseScript.targetTransform.position;
            }
            else
            {
                TargetVector = myTransform.position;
            }
        }


		// keep track of time in cover, if out of cover, do stuffs
		private IEnumerator SetTimeToLeaveCover(float timeToLeave)
		{
			// Each pass waits one second but subtracts 1 only while in cover and 0.25 while still
			// moving there. For example, a span of 6 lasts about 6 seconds in cover but up to 24
			// seconds if the agent never arrives. The loop also ends once LeaveCover clears both
			// cover markers.
			while (timeToLeave > 0 && (baseScript.currentCoverNodeScript || foundDynamicCover))
			{
                if (baseScript.inCover)
                {
                    timeToLeave -= 1;
                }
                else
                {
                    timeToLeave -= 0.25f;
                }
                if (baseScript.targetTransform) 
				{
					// With a static node, the agent leaves once the node no longer reports safety
					// against the target's position.
					if(!foundDynamicCover && !baseScript.currentCoverNodeScript.CheckForSafety(baseScript.targetTransform.position)) //target gone from cover
                    {
                        LeaveCover ();
					}
                    else if (!baseScript.currentCoverNodePos.HasValue || (foundDynamicCover &&!Physics.Linecast (baseScript.currentCoverNodePos.Value, baseScript.targetTransform.position, layerMask.value)))
                    {
                        LeaveCover();
                    }
				}
				yield return new WaitForSeconds (1);
			}
			// The stay time has run out while cover is still held, so the cover is released.
			if (baseScript.currentCoverNodeScript || foundDynamicCover)
			{
				LeaveCover ();
			}
		}

		public void LeaveCover()
		{
			if (baseScript.currentCoverNodeScript)
			{
				baseScript.currentCoverNodeScript.setOccupied (false);
                baseScript.currentCoverNodeScript = null;
			}
            else if (foundDynamicCover)
            {
                // Removed by the firing position, the same key that SetCover registered.
                ControllerScript.CurrentController.RemoveACoverSpot(baseScript.currentCoverNodeFiringPos);
            }
            baseScript.inCover = false;
            baseScript.SetOrigStoppingDistance();
            foundDynamicCover = false;
            if (coverFinderScript && !baseScript.shouldFireFromCover)
            {
                coverFinderScript.ResetLastCoverPos();
            }
            if (baseScript.useAdvancedCover)
            {
                baseScript.animationScript.EndAdvancedCover();
            }
        }

		// set up cover
		private void SetCover(Vector3 newCoverPos, Vector3 newCoverFiringSpot, bool isDynamicCover, CoverNodeScript newCoverNodeScript)
		{
            // Holding cover refills the no-cover charge timer to 3 seconds.
            timeTilNoCoverCharge = maxTimeTilNoCoverCharge;
            baseScript.currentCoverNodePos = newCoverPos;
            baseScript.currentCoverNodeFiringPos = newCoverFiringSpot;
            // The small stopping distance makes the agent stop close to the exact cover point.
            baseScript.navmeshInterfaceClass.SetStoppingDistance(0.3f);
			if (isDynamicCover) {
				foundDynamicCover = true;
                // Dynamic spots are registered with the controller by firing position, and
                // LeaveCover removes them by the same position.
                ControllerScript.CurrentController.AddACoverSpot(baseScript.currentCoverNodeFiringPos);
			}
			else 
			{
                baseScript.currentCoverNodeScript = newCoverNodeScript;
				baseScript.currentCoverNodeScript.setOccupied (true);
                // The advanced cover animation is started only for static nodes, using the node's
                // direction data.
                if (baseScript.useAdvancedCover)
                {
                    baseScript.animationScript.StartAdvancedCover(baseScript.currentCoverNodeScript.advancedCoverDirection, baseScript.currentCoverNodeScript.faceDir);
                }
            }
        }
    }
}
