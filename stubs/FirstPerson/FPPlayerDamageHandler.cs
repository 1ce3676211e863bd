// Stand-in for the first-person package's damage handler of the local player: it keeps health and
// the additional armour, takes damage (bullets and blows are cut by the armour, one point a
// percent), heals, tells OnDamage, and at zero health starts the Dead activity; NewSpawn revives.
using UnityEngine;
using UnityEngine.Events;

public class FPPlayerDamageHandler : MonoBehaviour
{
    [SerializeField]
    float maxHealth = 100f;

    float currentHealth = -1f;

    public UnityEvent<DamageInfo> OnDamage = new UnityEvent<DamageInfo>();

    public float AdditionalArmor { get; set; }

    public float CurrentHealth
    {
        get
        {
            if (currentHealth < 0f)
                currentHealth = maxHealth;
            return currentHealth;
        }
    }

    public bool IsAlive => CurrentHealth > 0f;

    /// <summary>A disabled handler takes no damage; a dead one takes no more.</summary>
    public void Damage(DamageInfo info)
    {
        if (!enabled || !IsAlive)
            return;
        float amount = info.Damage;
        if (info.Type == DamageInfo.DamageType.Bullet || info.Type == DamageInfo.DamageType.Physical)
            amount *= 1f - Mathf.Clamp01(AdditionalArmor / 100f);
        currentHealth = Mathf.Max(0f, CurrentHealth - amount);
        OnDamage.Invoke(info);
        if (currentHealth <= 0f)
            Die();
    }

    public void Heal(float amount)
    {
        if (IsAlive)
            currentHealth = Mathf.Min(maxHealth, CurrentHealth + amount);
    }

    public void SetCurrentHealth(float health)
    {
        currentHealth = Mathf.Clamp(health, 0f, maxHealth);
    }

    /// <summary>Full health and the Dead activity stopped.</summary>
    public void NewSpawn()
    {
        currentHealth = maxHealth;
        FPPlayerEventHandler handler = GetComponent<FPPlayerEventHandler>();
        if (handler != null)
            handler.Dead.Stop();
    }

    void Die()
    {
        FPPlayerEventHandler handler = GetComponent<FPPlayerEventHandler>();
        if (handler == null)
            return;
        handler.SetState("Dead", true, true, false);
        handler.Dead.Start();
    }
}
