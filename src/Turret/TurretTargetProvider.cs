/*
 * Gathers candidate targets from two sources: markers entering its trigger, and a range query for
 * enemy targets that runs twice a second. Each frame it picks one candidate as the nearest target
 * and caches it for GetNearestTarget. The pick goes in distance order and skips markers that are
 * not shootable, players holding a configured pass item, non-enemies, and markers whose line of
 * sight is blocked by visibilityBlockingMask. onInSight and onOutOfSight fire only when the cached
 * target changes between none and some.
 */
using TacticalAI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Weaponry;
using UnityEngine.Events;

namespace Turret
{
    public class TurretTargetProvider : MonoBehaviour
    {
        /// <summary>
        /// Markers currently inside the trigger, maintained by OnTriggerEnter and OnTriggerExit.
        /// </summary>
        private List<TargetMarker> targets = new List<TargetMarker>();
        [SerializeField]
        private List<ItemReference> passes = new List<ItemReference>();

        [SerializeField]
        private UnityEvent onInSight;
        [SerializeField]
        private UnityEvent onOutOfSight;

        /// <summary>
        /// Rebuilt on each range query, every 0.5 s.
        /// </summary>
        private List<TargetMarker> additionalTargets = new List<TargetMarker>();
        private List<TargetMarker> allTargets = new List<TargetMarker>();
        private TargetMarker nearestTarget;
        /// <summary>
        /// The turret's own target script, found in its parents; its team decides which targets
        /// count as enemies.
        /// </summary>
        private TargetScript target;

        [SerializeField]
        private LayerMask visibilityBlockingMask;

        private SphereCollider sphereCollider;
        private SphereCollider SphereCollider
        {
            get
            {
                if (sphereCollider == null)
                {
                    sphereCollider = GetComponentInChildren<SphereCollider>();
                }
                return sphereCollider;
            }
        }
        
        // Use this for initialization
        void Start()
        {
            target = GetComponentInParent<TargetScript>();
            StartCoroutine(UpdateVisibility());
        }

        private IEnumerator UpdateVisibility()
        {
            // A random first wait of up to one second spreads the queries of many providers over
            // time.
            yield return new WaitForSeconds(Random.value);
            WaitForSeconds delay = new WaitForSeconds(0.5f);
            List<Target> foundTargets = new List<Target>();
            // Runs only while the turret's own target script exists; if that script is destroyed,
            // the loop ends.
            while (target)
            {
                additionalTargets.Clear();
                ControllerScript.CurrentController.GetCurrentTargetsInRange(null, foundTargets, transform.position, SphereCollider.radius);
                
                // Drops null entries, entries without a target script, and any entry whose team is
                // not an enemy of the turret's team.
                foundTargets.RemoveAll(x => x == null || x.targetScript == null || !TeamsInfo.Info.IsEnemy(x.targetScript.Team.Id, target.myTeamID));
                foreach (Target item in foundTargets)
                {
                    TargetMarker marker = item.targetScript.GetComponent<TargetMarker>();
                    bool inRange = marker != null && marker.IsShootable();
                    if (marker != null)
                    {
                        // Only shootable markers are kept, each one once.
                        if (inRange && !additionalTargets.Contains(marker))
                        {
                            additionalTargets.Add(marker);
                        }
                    }
                }
                yield return delay;
            }
            
        }

        public TargetMarker GetNearestTarget()
        {
            // Returns the value cached by the last Update rather than running a new search.
            return nearestTarget;
        }

        private TargetMarker GetNearestTargetInternal()
        {
            float distance = float.MaxValue;
            TargetMarker nearestObject = null;
            allTargets.Clear();
            allTargets.AddRange(targets);
            allTargets.AddRange(additionalTargets);
            allTargets.RemoveAll(x => x == null);
            // Sorted ascending by squared distance from this transform, so nearer markers are
            // tested first; a marker found by both sources simply appears twice.
            allTargets.Sort((x, y) => { return (x.transform.position - transform.position).sqrMagnitude > (y.transform.position - transform.position).sqrMagnitude ? 1 : -1; });
            for (int i = 0; i < allTargets.Count; i++)
            {
                TargetMarker target = allTargets[i];
                if(target == null)
                {
                    continue;
                }
                if(!target.IsShootable())
                {
                    continue;
                }
                // A player is skipped when Inventory.Instance holds any set pass item.
                if(target.GetComponent<Player>() != null)
                {
                    bool foundPass = false;
                    foreach(ItemReference pass in passes)
                    {
                        if(!pass.IsSet)
                        {
                            continue;
                        }
                        BaseItem item = pass.Item;
                        if(Inventory.Instance.HasItem(item))
                        {
                            foundPass = true;
                            break;
                        }
                    }
                    if(foundPass)
                    {
                        continue;
                    }
                }
                TargetScript targetScript = target.GetComponentInChildren<TargetScript>();
                // Inside this loop, target is the local marker, while this.target is the
                // provider's own target script.
                if (targetScript != null && !TeamsInfo.Info.IsEnemy(targetScript.myTeamID, this.target.myTeamID))
                {
                    continue;
                }
                Vector3 destination = target.GetShiftedPosition() - transform.position;
                float dot = Vector3.Dot(transform.forward, destination);
                // distance starts at float.MaxValue, so any finite projection passes, and the
                // break returns the first clear candidate in distance order.
                if(dot < distance)
                {
                    Ray ray = new Ray(transform.position, destination.normalized);
                    RaycastHit hit;
                    // A hit on the blocking mask within the exact distance means something stands
                    // in between, so the next candidate is tried.
                    if(Physics.Raycast(ray, out hit, destination.magnitude, visibilityBlockingMask.value))
                    {
                        continue;
                    }
                    distance = dot;
                    nearestObject = target;
                    break;
                }
            }
            return nearestObject;
        }
        
        public void OnTriggerEnter(Collider other)
        {
            TargetMarker target = other.GetComponent<TargetMarker>();
            // Needs the TargetMarker on the entering collider's own object, and each marker is
            // added only once.
            if (target && !targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public void OnTriggerExit(Collider other)
        {
            TargetMarker target = other.GetComponent<TargetMarker>();
            if (target)
            {
                targets.Remove(target);
            }
        }

        // Update is called once per frame
        void Update()
        {
            TargetMarker lastTarget = nearestTarget;
            nearestTarget = GetNearestTargetInternal();
            // Events fire only on a change between none and some; switching from one target to
            // another raises neither.
            if(nearestTarget == null && lastTarget != null)
            {
                onOutOfSight.Invoke();
            }
            if(nearestTarget != null && lastTarget == null)
            {
                onInSight.Invoke();
            }
        }

        public void OnDrawGizmos()
        {
            TargetMarker marker = GetNearestTarget();
            if(marker == null)
            {
                return;
            }
            // Draws an editor line from the provider to the cached target.
            Gizmos.DrawLine(transform.position, marker.transform.position);
        }
    }
}
