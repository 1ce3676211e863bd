using UnityEngine;

/// <summary>
/// A burning area: every physics step the colliders inside its radius that react to flame are told
/// they are in it (IFlamable catches fire, IFlameInteractionHandler reacts otherwise).
/// </summary>
public class Flame : MonoBehaviour
{
    [SerializeField] float radius = 1f;
    [SerializeField] LayerMask mask = ~0;

    Sensors.DamageSensorDataProvider dataProvider;

    void Start()
    {
        dataProvider = GetComponentInParent<Sensors.DamageSensorDataProvider>();
    }

    void FixedUpdate()
    {
        foreach (var collider in Physics.OverlapSphere(transform.position, radius, mask.value))
        {
            var flamable = collider.GetComponent<IFlamable>();
            if (flamable != null)
            {
                flamable.OnFlameHit(this, dataProvider);
            }
            var handler = collider.GetComponent<IFlameInteractionHandler>();
            if (handler != null)
            {
                handler.Interact(this, dataProvider);
            }
        }
    }
}
