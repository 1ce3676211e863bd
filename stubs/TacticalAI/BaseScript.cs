// Stand-in for TacticalAI.BaseScript of the AI package: the brain of an AI character. It sees
// enemies, hears sounds, and runs one behaviour at a time (override, combat, search, investigate,
// idle), calling its AICycle every cycleTime seconds and its EachFrame every frame.
using System.Collections.Generic;
using UnityEngine;

namespace TacticalAI
{
    public class BaseScript : MonoBehaviour
    {
        public CustomAIBehaviour combatBehaviour;
        public CustomAIBehaviour searchBehaviour;
        public CustomAIBehaviour investigateBehaviour;
        public CustomAIBehaviour idleBehaviour;

        public AnimationScript animationScript;
        public GunScript gunScript;
        public HealthScript healthScript;
        public NavmeshInterface navmeshInterfaceClass;
        public Transform keyTransform;
        public Transform eyeTransform;

        public float cycleTime = 0.2f;
        public float searchTime = 15;
        public float walkSpeed = 1.5f;
        public float alertSpeed = 4;
        public float minTimeInCover = 5;
        public float maxTimeInCover = 10;
        public float radiusToCallOffSearch = 5;
        public float wanderDiameter = 10;
        public float distToChooseNewWanderPoint = 2;
        public float dodgeDistance = 3;
        public float timeBetweenDodges = 2;
        public float viewAngle = 120;
        public float staggerTime = 0.5f;
        public bool runOnAlert = true;
        public bool useAdvancedCover;
        public bool shouldFireFromCover = true;

        [HideInInspector]
        public bool inCover;
        [HideInInspector]
        public Vector3? currentCoverNodePos;
        [HideInInspector]
        public Vector3 currentCoverNodeFiringPos;
        [HideInInspector]
        public CoverNodeScript currentCoverNodeScript;
        [HideInInspector]
        public Vector3? lastHeardNoisePos;
        [HideInInspector]
        public Transform targetTransform;

        private CustomAIBehaviour current;
        private CustomAIBehaviour overrideBehaviour;
        private bool overrideEvenInBattle;
        private float nextCycleTime;
        private float searchEndTime;
        private float lastDodgeTime = float.NegativeInfinity;
        private float staggerEndTime;
        private float dodgeEndTime;
        private Vector3 dodgeDestination;
        private float origStoppingDistance;
        private TargetScript targetScript;
        private PeacefulBehaviour peaceful;
        private readonly List<Target> found = new List<Target>();
        private readonly List<int> alliedIDs = new List<int>();

        public TargetScript TargetScript => targetScript;

        /// <summary>
        /// The talkable side of the character, on it or on a child (NPC finds its TargetScript in
        /// its parents).
        /// </summary>
        public NPC NPC => GetComponentInChildren<NPC>(true);

        public bool Engaging => targetTransform != null;

        public bool IsInBattle => current != null && current == combatBehaviour;

        public bool IsAlerted => current != null && (current == combatBehaviour || current == searchBehaviour || current == investigateBehaviour || current is AlertAndCheck);

        public bool IsStaggered => Time.time < staggerEndTime;

        public bool IsTalking => animationScript && animationScript.IsTalking;

        public bool CanTryDodge => Time.time - lastDodgeTime >= timeBetweenDodges;

        public CustomAIBehaviour CurrentBehaviour => current;

        private CustomAIBehaviour IdleBehaviour => peaceful ? peaceful.CurrentBehaviour : idleBehaviour;

        /// <summary>
        /// The object tagged Player is in front within the view angle and in sight.
        /// </summary>
        public bool HasPlayerInViewField
        {
            get
            {
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                if (player == null)
                {
                    return false;
                }
                Vector3 toPlayer = player.transform.position - transform.position;
                return Vector3.Angle(transform.forward, toPlayer) <= viewAngle / 2 && (!targetScript || targetScript.CanSeePoint(player.transform.position + Vector3.up));
            }
        }

        private void Start()
        {
            targetScript = GetComponent<TargetScript>();
            if (targetScript && !targetScript.myAIBaseScript)
            {
                targetScript.myAIBaseScript = this;
            }
            peaceful = GetComponent<PeacefulBehaviour>();
            if (!animationScript)
            {
                animationScript = GetComponent<AnimationScript>();
            }
            if (!gunScript)
            {
                gunScript = GetComponentInChildren<GunScript>();
            }
            if (!healthScript)
            {
                healthScript = GetComponent<HealthScript>();
            }
            if (!navmeshInterfaceClass)
            {
                navmeshInterfaceClass = GetComponent<NavmeshInterface>();
            }
            if (navmeshInterfaceClass)
            {
                origStoppingDistance = navmeshInterfaceClass.StoppingDistance;
            }
        }

        private void Update()
        {
            if (Time.time >= nextCycleTime)
            {
                nextCycleTime = Time.time + cycleTime;
                ScanForTargets();
                Reconsider();
                if (current)
                {
                    current.AICycle();
                }
            }
            if (current)
            {
                current.EachFrame();
            }
            if (navmeshInterfaceClass)
            {
                if (Time.time < dodgeEndTime)
                {
                    navmeshInterfaceClass.SetDestination(dodgeDestination);
                }
                else if (current)
                {
                    navmeshInterfaceClass.SetDestination(current.TargetVector);
                }
            }
        }

        /// <summary>
        /// Forgets dead and gone enemies, notices the visible ones and aims at the nearest of them.
        /// </summary>
        private void ScanForTargets()
        {
            if (!targetScript || !ControllerScript.CurrentController)
            {
                return;
            }
            List<Target> enemies = targetScript.EnemyTargets;
            enemies.RemoveAll(x => x == null || !x.isActiveAndEnabled || x.targetScript == null || IsDead(x.targetScript));
            ControllerScript.CurrentController.GetCurrentTargetsInRange(null, found, GetEyePos(), targetScript.viewDistance,
                x => x.targetScript != targetScript && TargetScript.IsEnemies(targetScript, x.targetScript) && !IsDead(x.targetScript));
            foreach (Target target in found)
            {
                targetScript.NoticeATarget(target, false);
            }
            Target nearest = null;
            float nearestDist = float.PositiveInfinity;
            foreach (Target target in enemies)
            {
                float dist = (target.transform.position - transform.position).sqrMagnitude;
                if (dist < nearestDist && targetScript.CanSeePoint(target.transform.position))
                {
                    nearest = target;
                    nearestDist = dist;
                }
            }
            if (nearest)
            {
                targetScript.currentEnemyTarget = nearest;
                targetTransform = nearest.transform;
                lastHeardNoisePos = null;
                return;
            }
            targetTransform = null;
            targetScript.currentEnemyTarget = enemies.Count > 0 ? enemies[0] : null;
        }

        private static bool IsDead(TargetScript target)
        {
            HealthScript health = target.healthScriptHolder ? target.healthScriptHolder.GetComponent<HealthScript>() : null;
            return health && health.IsDead;
        }

        private CustomAIBehaviour ChooseBehaviour()
        {
            if (overrideBehaviour && (!Engaging || overrideEvenInBattle))
            {
                return overrideBehaviour;
            }
            if (Engaging && combatBehaviour)
            {
                searchEndTime = Time.time + searchTime;
                return combatBehaviour;
            }
            if (Time.time < searchEndTime && searchBehaviour)
            {
                return searchBehaviour;
            }
            if (lastHeardNoisePos.HasValue && investigateBehaviour)
            {
                return investigateBehaviour;
            }
            return IdleBehaviour;
        }

        internal void Reconsider()
        {
            CustomAIBehaviour next = ChooseBehaviour();
            if (next == current)
            {
                return;
            }
            CustomAIBehaviour old = current;
            current = next;
            if (old)
            {
                old.OnEndBehaviour();
            }
            if (current == combatBehaviour && !currentCoverNodePos.HasValue)
            {
                currentCoverNodePos = transform.position;
            }
            if (navmeshInterfaceClass)
            {
                navmeshInterfaceClass.SetSpeed(IsAlerted && runOnAlert ? alertSpeed : walkSpeed);
            }
            if (current)
            {
                current.Initiate();
                // An investigation starts by heading for the heard noise.
                if (current == investigateBehaviour && lastHeardNoisePos.HasValue)
                {
                    current.TargetVector = lastHeardNoisePos.Value;
                }
                if (navmeshInterfaceClass)
                {
                    navmeshInterfaceClass.SetDestination(current.TargetVector);
                }
            }
        }

        /// <summary>
        /// Ends a behaviour (its KillBehaviour): an override is dropped, an investigation forgets
        /// its sound, and the next behaviour is chosen on the next frame.
        /// </summary>
        internal void EndBehaviour(CustomAIBehaviour behaviour)
        {
            if (behaviour == overrideBehaviour)
            {
                overrideBehaviour = null;
            }
            if (behaviour == investigateBehaviour)
            {
                lastHeardNoisePos = null;
            }
            if (behaviour == searchBehaviour)
            {
                searchEndTime = 0;
            }
            if (behaviour == current)
            {
                current = null;
                nextCycleTime = 0;
                behaviour.OnEndBehaviour();
            }
        }

        public T GetBehaviour<T>() where T : CustomAIBehaviour
        {
            return GetComponent<T>();
        }

        public bool IsCurrentBehaviourOfType<T>() where T : CustomAIBehaviour
        {
            return current is T;
        }

        public void SetOverrideBehaviour(CustomAIBehaviour behaviour, bool evenInBattle)
        {
            if (!behaviour)
            {
                return;
            }
            if (overrideBehaviour && overrideBehaviour != behaviour)
            {
                EndBehaviour(overrideBehaviour);
            }
            overrideBehaviour = behaviour;
            overrideEvenInBattle = evenInBattle;
            Reconsider();
        }

        public void KillOverrideBehaviour()
        {
            if (overrideBehaviour)
            {
                EndBehaviour(overrideBehaviour);
            }
        }

        public void HearSound(Vector3 position)
        {
            if (!Engaging)
            {
                lastHeardNoisePos = position;
            }
        }

        /// <summary>
        /// Alerted to a point: it is remembered, and out of battle the AI goes to check it.
        /// </summary>
        public void Alert(Vector3 position)
        {
            lastHeardNoisePos = position;
            if (!IsInBattle)
            {
                SetOverrideBehaviour(GetBehaviour<AlertAndCheck>(), false);
            }
        }

        public void Stagger()
        {
            staggerEndTime = Time.time + staggerTime;
        }

        /// <summary>
        /// A sidestep of dodgeDistance to a random side; unless forced, only when CanTryDodge.
        /// </summary>
        public void ForceDodge(bool evenIfCannot)
        {
            if (!evenIfCannot && !CanTryDodge)
            {
                return;
            }
            lastDodgeTime = Time.time;
            dodgeEndTime = Time.time + 1;
            dodgeDestination = transform.position + transform.right * (Random.value < 0.5f ? -dodgeDistance : dodgeDistance);
        }

        public bool HaveCover()
        {
            return currentCoverNodeScript || inCover;
        }

        public List<int> GetAlliedIDs()
        {
            TeamsInfo.Info.GetOther(targetScript.enemyTeamsIDs, alliedIDs);
            return alliedIDs;
        }

        public Vector3 GetEyePos()
        {
            return eyeTransform ? eyeTransform.position : transform.position + Vector3.up * 1.6f;
        }

        public float GetWanderDiameter()
        {
            return wanderDiameter;
        }

        public float GetDistToChooseNewWanderPoint()
        {
            return distToChooseNewWanderPoint;
        }

        public void SetOrigStoppingDistance()
        {
            if (navmeshInterfaceClass)
            {
                navmeshInterfaceClass.SetStoppingDistance(origStoppingDistance);
            }
        }
    }
}
