/*
 * Fixed gun that, while enabled, runs a coroutine that polls a child TurretTargetProvider about
 * shootingRate times per second. It fires at the provider's nearest target when that target is
 * within the bullet's fire range and within startShootingAngle of the muzzle's forward direction.
 * The start and end of a firing run each raise onStartShooting and onStopShooting once. Every shot
 * goes through HitHelper.MakeShoot, with InvokeOnShoot, which raises onShoot, as its callback.
 */
using System.Collections;
using SFX;
using TacticalAI;
using UnityEngine;
using UnityEngine.Events;
using Weaponry;

namespace Turret
{
    public class StationaryGun : MonoBehaviour
    {
        [SerializeField]
        private float startShootingAngle = 15.0f;

        [SerializeField]
        private float shootingSoundRadius = 15.0f;
        
        /// <summary>
        /// Iterations per second; OnValidate keeps it at 0.001 or above.
        /// </summary>
        [SerializeField]
        private float shootingRate = 100.0f;

        [SerializeField]
        private QueryTriggerInteraction triggerInteration = QueryTriggerInteraction.Ignore;

        [SerializeField]
        private UnityEvent onStartShooting;
        [SerializeField]
        private ShootingEvent onShoot;
        [SerializeField]
        private UnityEvent onStopShooting;

        [SerializeField]
        private Bullet bulletInfo;
        [SerializeField]
        private Transform shootingPosition;
        [SerializeField]
        private LayerMask shootingMask;

        private Vector3 lastShootDirection;

        private TurretTargetProvider targetProvider;
        public TurretTargetProvider TargetProvider
        {
            get
            {
                if(targetProvider == null)
                {
                    // Looked up from children and cached. When none exists it stays null and is
                    // looked up again on the next call.
                    targetProvider = GetComponentInChildren<TurretTargetProvider>();
                }
                return targetProvider;
            }
        }
        private TargetScript aiTargetProvider;
        public TargetScript AITargetProvider
        {
            get
            {
                if(aiTargetProvider == null)
                {
                    aiTargetProvider = GetComponentInParent<TargetScript>();
                }
                return aiTargetProvider;
            }
        }
        private bool isShooting;

        private void OnEnable()
        {
            // Each enable starts a new loop, and OnDisable stops all coroutines on this component,
            // which ends it.
            StartCoroutine(UpdateShooting());
        }
        private void OnDisable()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Passed to HitHelper.MakeShoot as the callback, and forwards each shot's start,
        /// direction, distance and secondary flag to onShoot.
        /// </summary>
        protected void InvokeOnShoot(Vector3 startPosition, Vector3 direction, float distance, bool isSecondary)
        {
            onShoot.Invoke(startPosition, direction, distance, isSecondary);
        }

        protected virtual void Shoot()
        {
            HitHelper.MakeShoot(bulletInfo, shootingPosition, shootingMask, triggerInteration, InvokeOnShoot, null, shootingSoundRadius, AITargetProvider);
        }

        private IEnumerator UpdateShooting()
        {
            if(shootingPosition == null)
            {
                // Without a muzzle transform, the gun aims and fires from its own transform.
                shootingPosition = transform;
            }
            bool shootingPreviousTime = false;
            // Built once per loop, so a change to shootingRate applies only after the next enable;
            // for example, a rate of 100 waits 0.01 s between iterations.
            WaitForSeconds reloadWait = new WaitForSeconds(1.0f / shootingRate);
            while (true)
            {
                if(!enabled)
                {
                    yield return reloadWait;
                    continue;
                }
                TurretTargetProvider provider = TargetProvider;
                if(targetProvider == null)
                {
                    yield return reloadWait;
                    continue;
                }
                TargetMarker target = provider.GetNearestTarget();
                // With no target, firing stops, and onStopShooting is raised only if the previous
                // iteration fired.
                if(TargetProvider != null && target == null)
                {
                    if(shootingPreviousTime)
                    {
                        shootingPreviousTime = false;
                        onStopShooting.Invoke();
                    }
                    yield return reloadWait;
                    continue;
                }
                Vector3 direction = target.GetShiftedPosition() - shootingPosition.transform.position;
                // Squared lengths avoid a square root: with fireRange 20, a target at distance 25
                // gives 625 > 400 and is out of range. An angle above 15 degrees, the default,
                // also holds fire.
                if(direction.sqrMagnitude > bulletInfo.fireRange * bulletInfo.fireRange || Vector3.Angle(direction, shootingPosition.forward) > startShootingAngle)
                {
                    isShooting = false;
                }
                else
                {
                    isShooting = true;
                }
                if (isShooting)
                {
                    // onStartShooting fires only on the first shooting iteration after a
                    // non-shooting one, while Shoot runs on every iteration in range.
                    if(!shootingPreviousTime)
                    {
                        onStartShooting.Invoke();
                    }
                    shootingPreviousTime = true;
                    Shoot();
                }
                else if(shootingPreviousTime)
                {
                    shootingPreviousTime = false;
                    onStopShooting.Invoke();
                }
                yield return reloadWait;
            }
        }

        private void OnValidate()
        {
            // Keeps the wait of 1/shootingRate finite and at most 1000 s.
            if(shootingRate <= 0.001f)
            {
                shootingRate = 0.001f;
            }
        }
    }
}
