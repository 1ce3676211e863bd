/*
 * Turns the first-person camera toward a chosen enemy when the auto-aim setting is on. A coroutine
 * started in OnEnable wakes every minAimTime seconds. It asks the TacticalAI controller for living
 * enemies within aimDistance of the player, scores each one with AimFactor, and stores the best as
 * currentTarget, which it also hands to the WeaponSpring. Each frame, LateUpdate reads that shared
 * currentTarget and slerps the camera rotation toward its aim point, writing pitch and yaw through
 * the player's Rotation. The on/off flag comes from a settings subscription made in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A component that use AutoAimDataProvider to make more comftable time for player
/// </summary>
public class AimHelper : MonoBehaviour
{
    /// <summary>
    /// A fixed extra factor on the turn speed in LateUpdate, multiplied in after the distance curve
    /// and aimPower.
    /// </summary>
    private float scaler = 0.15f;
    /// <summary>
    /// Reused on every scan as the list handed to GetCurrentTargetsInRange.
    /// </summary>
    private List<TacticalAI.Target> targets = new List<TacticalAI.Target>();
    private RaycastHit[] hits = new RaycastHit[20];
    /// <summary>
    /// blockingMask selects the colliders that hide a target from the camera in AimFactor's line
    /// check.
    /// </summary>
    [SerializeField] private LayerMask aimMask, blockingMask;

    [Space(10)]
    #region Editor parameters
    [SerializeField] private float aimRadius = 2;
    /// <summary>
    /// A target farther than this many degrees from the camera's forward direction scores -1, so
    /// the scan never picks it.
    /// </summary>
    [SerializeField] private float maxAimAngle = 30;
    /// <summary>
    /// This is both the search radius around the player and the divisor that turns camera-to-target
    /// distance into the ratio fed to speedOverDistance.
    /// </summary>
    [SerializeField] private float aimDistance = 35;
    /// <summary>
    /// The scan interval in seconds. It is read once when the coroutine starts, so a change at run
    /// time takes effect only after the component is enabled again.
    /// </summary>
    [SerializeField] private float minAimTime = 1f;
    [Space(10)]
    [SerializeField] private float aimPower = 2;
    /// <summary>
    /// Maps the distance ratio to a speed factor. By default it is 1 at the camera and falls to 0.2
    /// at aimDistance, so near targets pull the view harder.
    /// </summary>
    [SerializeField] private AnimationCurve speedOverDistance = AnimationCurve.Linear(0, 1, 1, 0.2f);
    #endregion

    private PlayerEventHandler player;
    private FPCamera fpCamera;

    private WeaponSpring spring;
    private TacticalAI.TargetScript playerTarget;

    /// <summary>
    /// Written by the coroutine and read by LateUpdate. It is null when no candidate was found or
    /// every candidate scored below zero.
    /// </summary>
    private TacticalAI.TargetScript currentTarget;

    bool autoAimTurnedOn;

    private void Start()
    {
        SettingsController.Instance.GetSetting<bool>("aim is turned on", false).SubscribeAndUpdate(UpdateAutoAimState);
    }

    void UpdateAutoAimState(bool state)
    {
        autoAimTurnedOn = state;
    }

    private void OnEnable()
    {
        spring = GetComponentInChildren<WeaponSpring>();

        playerTarget = Player.Instance.GetComponent<TacticalAI.TargetScript>();

        player = FindObjectOfType<PlayerEventHandler>();
        fpCamera = FindObjectOfType<FPCamera>();
        // Started after the lookups above because the scan uses playerTarget and AimFactor uses
        // fpCamera. OnDisable stops it, so enabling again does not stack loops.
        StartCoroutine(UpdateAimTarget());
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private bool GetHit(int availableCount, out RaycastHit result)
    {
        result = new RaycastHit();
        for (int i = 0; i < availableCount; i++)
        {
            result = hits[i];
            Vector3 dir = result.collider.bounds.center - fpCamera.transform.position;
            if (Physics.Raycast(new Ray(fpCamera.transform.position, dir), out var hit, dir.magnitude, blockingMask.value))
            {
                if (i == availableCount - 1)
                {
                    return false;
                }
            }
            else
            {
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// A target with no health holder, or no HealthScript on it, counts as alive and stays
    /// eligible. Otherwise alive means not IsDead.
    /// </summary>
    private bool IsAlive(TacticalAI.TargetScript target)
    {
        var healthHolder = target.healthScriptHolder;
        if(healthHolder == null)
        {
            return true;
        }
        var health = healthHolder.GetComponent<TacticalAI.HealthScript>();
        if(health == null)
        {
            return true;
        }

        return !health.IsDead;
    }    

    private IEnumerator UpdateAimTarget()
    {
        WaitForSeconds delay = new WaitForSeconds(minAimTime);
        while (true)
        {
            // The wait comes first, so no target is chosen during the first minAimTime seconds
            // after enabling.
            yield return delay;
            TacticalAI.ControllerScript.CurrentController.GetCurrentTargetsInRange(playerTarget.enemyTeamsIDs, targets, Player.Instance.transform.position, aimDistance, target => TacticalAI.TargetScript.IsEnemies(playerTarget, target.targetScript) && IsAlive(target.targetScript));
            // Starting at 0 with a strict comparison below means negative scores (out of angle or
            // blocked) are skipped. An equal score replaces the current best, so the later of two
            // tied targets wins.
            float bestFactor = 0f;
            currentTarget = null;

            foreach (var target in targets)
            {
                var factor = AimFactor(target);
                if (bestFactor > factor)
                {
                    continue;
                }
                currentTarget = target.targetScript;
                bestFactor = factor;
            }

            if (spring)
            {
                // The conditional uses Unity's overloaded bool test, so a destroyed target is
                // passed on as a true null.
                spring.Target = currentTarget ? currentTarget : null;
            }
        }
    }

    /// <summary>
    /// Scores how well a target sits for aiming. It returns -1 when the target is outside
    /// maxAimAngle or a blockingMask collider lies between the camera and the target point.
    /// Otherwise it returns one over the squared screen offset from centre, divided by depth.
    /// Example: a viewport offset of (0.1, 0.1) gives 0.02, and at depth 10 the score is 1 / 0.02 /
    /// 10 = 5. Targets nearer the crosshair and nearer the camera therefore score higher.
    /// </summary>
    private float AimFactor(TacticalAI.Target target)
    {
        // Falls back to the target's own transform when no targetObjectTransform is set.
        Transform targetObject = target.targetScript.targetObjectTransform ? target.targetScript.targetObjectTransform : target.transform;
        var direction = targetObject.position - fpCamera.transform.position;
        var originalLength = direction.magnitude;
        direction /= originalLength;

        var angle = Vector3.Angle(fpCamera.Forward, direction);
        if(angle > maxAimAngle)
        {
            return -1;
        }

        if (Physics.Linecast(fpCamera.transform.position, targetObject.position, blockingMask.value, QueryTriggerInteraction.Ignore))
        {
            return -1f;
        }

        // The screen position comes from target.transform, not from the aim point above.
        // Subtracting 0.5 centres the viewport coordinates on the crosshair, and z holds the depth
        // in front of the camera in world units.
        Vector3 vPos = fpCamera.Camera.WorldToViewportPoint(target.transform.position) - new Vector3(0.5f, 0.5f, 0);
        var z = vPos.z;
        vPos.z = 0f;

        var factor = 1f / vPos.sqrMagnitude / z;

        // A target exactly on the crosshair gives 1/0, which is infinite. It is clamped to
        // MaxValue so it still compares as the best score.
        if(Single.IsInfinity(factor) || Single.IsNaN(factor))
        {
            factor = Single.MaxValue;
        }

        return factor;
    }

    private void LateUpdate()
    {
        // Nothing moves unless the setting is on and the coroutine has picked a target.
        if (!autoAimTurnedOn || currentTarget == null)
        {
            return;
        }

        var dataProvider = currentTarget.GetComponent<AutoAimDataProvider>();
        // Aims at the provider's point when one exists, otherwise at targetObjectTransform. When
        // that field is unset it falls back to the target's own transform, as in AimFactor.
        var pos = (dataProvider ? dataProvider.AimPosition : (currentTarget.targetObjectTransform ? currentTarget.targetObjectTransform : currentTarget.transform).position) - fpCamera.transform.position;
        // Example: a target 17.5 units away with aimDistance 35 gives a ratio of 0.5. The default
        // curve yields 0.6, and 0.6 × aimPower 2 × scaler 0.15 gives a speed of 0.18.
        var ratio = pos.magnitude / aimDistance;
        var speed = speedOverDistance.Evaluate(ratio) * aimPower * scaler;
        if (dataProvider)
        {
            // The provider's own curve, given the same ratio, scales the speed further for this
            // target.
            speed *= dataProvider.GetMultiplier(ratio);
        }
        // The slerp fraction is deltaTime × speed. At 60 fps and speed 0.18, the camera covers 0.3
        // percent of the remaining angle per frame, so it eases in rather than snapping.
        var newRotation = Quaternion.Slerp(fpCamera.transform.rotation, Quaternion.LookRotation(pos), Time.deltaTime * speed);
        // Only pitch and yaw are written back; any roll from the slerp is dropped.
        player.Rotation.Set(new Vector2(newRotation.eulerAngles.x, newRotation.eulerAngles.y));
    }

    /// <summary>
    /// Draws a tube of radius aimRadius along the forward axis out to aimDistance. aimRadius is
    /// used only for this drawing.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, aimRadius);
        Gizmos.DrawWireSphere(transform.position + transform.forward * aimDistance, aimRadius);
        Gizmos.DrawLine(transform.position + transform.up * aimRadius, transform.position + transform.forward * aimDistance + transform.up * aimRadius);
        Gizmos.DrawLine(transform.position - transform.up * aimRadius, transform.position + transform.forward * aimDistance - transform.up * aimRadius);
        Gizmos.DrawLine(transform.position + transform.right * aimRadius, transform.position + transform.forward * aimDistance + transform.right * aimRadius);
        Gizmos.DrawLine(transform.position - transform.right * aimRadius, transform.position + transform.forward * aimDistance - transform.right * aimRadius);
    }
}
