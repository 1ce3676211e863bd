using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A detector of one kind of damage zone: it finds the zones of its SearchingType within
/// CastDistance, and its Level is the strongest signal of the zones that are marked active (seen),
/// the zone's power falling to 0 at CastDistance. OnLevelChanged tells each new level.
/// </summary>
public class ZoneDetector : MonoBehaviour
{
    [System.Serializable]
    public class LevelEvent : UnityEvent<float> { }

    [SerializeField]
    DamageInfo.DamageType searchingType = DamageInfo.DamageType.Radiation;

    [SerializeField]
    float castDistance = 20f;

    [SerializeField]
    LayerMask blockingMask;

    [SerializeField]
    LevelEvent onLevelChanged = new LevelEvent();

    readonly List<Collider> colliders = new List<Collider>();
    readonly HashSet<Collider> active = new HashSet<Collider>();

    public DamageInfo.DamageType SearchingType => searchingType;

    public float CastDistance => castDistance;

    public LayerMask BlockingMask => blockingMask;

    public LevelEvent OnLevelChanged => onLevelChanged;

    public int CollidersCount => colliders.Count;

    public float Level { get; private set; }

    public Collider GetCollider(int index)
    {
        return colliders[index];
    }

    public void SetActive(Collider collider)
    {
        active.Add(collider);
    }

    public void SetInactive(Collider collider)
    {
        active.Remove(collider);
    }

    void Update()
    {
        colliders.Clear();
        foreach (Collider found in Physics.OverlapSphere(transform.position, castDistance, Physics.AllLayers, QueryTriggerInteraction.Collide))
        {
            DamageZone zone = found.GetComponent<DamageZone>();
            if (zone != null && zone.Type == searchingType)
            {
                colliders.Add(found);
            }
        }
        active.RemoveWhere(x => !colliders.Contains(x));

        float level = 0f;
        foreach (Collider collider in active)
        {
            float distance = Vector3.Distance(transform.position, collider.bounds.ClosestPoint(transform.position));
            level = Mathf.Max(level, collider.GetComponent<DamageZone>().Power * (1f - distance / castDistance));
        }

        if (level != Level)
        {
            Level = level;
            onLevelChanged.Invoke(level);
        }
    }
}
