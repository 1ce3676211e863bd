/*
 * A rocket that is both the loaded model on the launcher and, once cloned, the projectile. Shoot
 * detaches a copy, hides the original, arms the copy's trigger and sends it forward. The copy
 * explodes on its first collision, or immediately when told to. The trigger's enabled state serves
 * as the armed flag that keeps a rocket from exploding twice.
 */
using UnityEngine;
using UnityEngine.Events;
using Sensors;
using Weaponry;

public class RPGRocket : MonoBehaviour
{
    [SerializeField]
    float	maxLifeTime = 10.0f;
    [SerializeField]
    float	lifeTimeAfterBang = 5.0f;
    [SerializeField]
    float	speed = 5.0f;
    [SerializeField]
    UnityEvent onBang;
    [SerializeField]
    SingleUnityLayer layerForWeapon;
    [SerializeField]
    Collider trigger;

    DamageSensorDataProvider    provider;

    Coroutine moveCoroutine;

    public void Shoot(bool explodeFromStart, Vector3 startExplosionPosition)
    {
        GameObject obj = Instantiate(gameObject, transform.position, transform.rotation);
        RPGRocket rocket = obj.GetComponent<RPGRocket>();

        // The clone has no parent, so the damage provider is read through the original, which
        // still sits under the launcher.
        rocket.provider = GetComponentInParent<DamageSensorDataProvider>();

        rocket.transform.SetParent(null);
        gameObject.SetActive(false);

        rocket.gameObject.layer = layerForWeapon.LayerIndex;
        rocket.trigger.enabled = true;

        Rigidbody rb = obj.GetComponent<Rigidbody>();

        rb.velocity = rb.transform.forward * speed;

        Destroy(obj, maxLifeTime);

        if (explodeFromStart)
        {
            rocket.Explode(startExplosionPosition);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!trigger.enabled)
            return;

        Explode(transform.position);
        GetComponent<Rigidbody>().isKinematic = true;
    }

    void Explode(Vector3 explosionPosition)
    {
        transform.position = explosionPosition;
        trigger.enabled = false;

        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }

        GetComponent<Explosive>().Explode(provider, Singleton<Player>.Instance.TargetScript);

        Destroy(gameObject, lifeTimeAfterBang);

        onBang.Invoke();
    }
}
