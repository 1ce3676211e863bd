using UnityEngine;

/// <summary>
/// One hit on the player: how much, from where and of which kind.
/// </summary>
public class DamageInfo
{
    public enum DamageType
    {
        Unknown,
        Bullet,
        Physical,
        Radiation,
        Hungry,
        Thirsty,
        Toxicity,
        Bleeding
    }

    public float Damage { get; set; }

    public Transform Source { get; set; }

    public DamageType Type { get; set; }

    public DamageInfo(float damage, Transform source, DamageType type)
    {
        Damage = damage;
        Source = source;
        Type = type;
    }
}
