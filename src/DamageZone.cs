using UnityEngine;

/// <summary>
/// A place that harms the player standing in its collider: a radiation zone irradiates (the
/// player's RadiationHandler turns the dose into damage), any other kind damages directly. Power is
/// per second, and also what detectors read from it.
/// </summary>
[RequireComponent(typeof(Collider))]
public class DamageZone : MonoBehaviour
{
    [SerializeField]
    DamageInfo.DamageType type = DamageInfo.DamageType.Radiation;

    [SerializeField]
    float power = 1f;

    Collider zone;

    public DamageInfo.DamageType Type => type;

    public float Power => power;

    void Awake()
    {
        zone = GetComponent<Collider>();
    }

    void Update()
    {
        FPPlayerDamageHandler player = FindObjectOfType<FPPlayerDamageHandler>();
        if (player == null || zone.bounds.SqrDistance(player.transform.position) > 0f)
            return;

        float amount = power * Time.deltaTime;
        RadiationHandler radiation = player.GetComponentInChildren<RadiationHandler>();
        if (type == DamageInfo.DamageType.Radiation && radiation != null)
        {
            radiation.Irradiate(amount);
        }
        else
        {
            player.Damage(new DamageInfo(amount, transform, type));
        }
    }
}
