/*
 * Passes each global fire-bullet event to HitHelper, adding this object's layer mask, trigger
 * mode, sound radius, AI target and damage sensor. It listens only while the component is enabled.
 */
using System;
using UnityEngine;

public class HitMaker : MonoBehaviour
{
    [SerializeField]
    private LayerMask hitLayers;

    [SerializeField]
    private float soundRadius = 15;

    [SerializeField]
    private QueryTriggerInteraction hitTrigger = QueryTriggerInteraction.Ignore;

    public float SoundRadius => soundRadius;

    public LayerMask HitLayers => hitLayers;

    private TacticalAI.TargetScript target;

    private Transform playerCamera;

    public Action<Vector3, Vector3, float, bool> OnMakeShoot;

    private Sensors.DamageSensorDataProvider dataProvider = null;

    private void Start()
    {
        target = GetComponent<TacticalAI.TargetScript>();
        dataProvider = GetComponent<Sensors.DamageSensorDataProvider>();
        var player = GetComponent<Player>();
        // A Player component must be on this GameObject; without one, Start fails here.
        playerCamera = player.FPCamera.Transform;
        
    }

    private void MakeShoot(Bullet bullet, Transform position)
    {
        // No damage modifier is given, so IDamagable targets receive the distance-scaled damage
        // unchanged.
        HitHelper.MakeShoot(bullet, position, hitLayers.value, hitTrigger, OnMakeShoot, dataProvider, soundRadius, target);
    }

    private void OnEnable()
    {
        EventManager.Instance.OnFireBullet += MakeShoot;
    }

    private void OnDisable()
    {
        EventManager.Instance.OnFireBullet -= MakeShoot;
    }
}
