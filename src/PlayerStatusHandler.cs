using UnityEngine;

/// <summary>
/// A harmful level in the player's body (radiation, toxicity, bleeding): it falls by itself at
/// reduceSpeed a second and, above safeLevel, hurts the player in proportion to the level. Saved
/// with the game under its own key.
/// </summary>
public abstract class PlayerStatusHandler : MonoBehaviour
{
    [SerializeField]
    protected float maxLevel = 100f;

    [SerializeField]
    protected float safeLevel = 10f;

    [SerializeField]
    protected float reduceSpeed = 0f;

    [SerializeField]
    protected float damagePerSecond = 2f;

    FPPlayerDamageHandler damageHandler;

    public float Level { get; private set; }

    public bool IsSafe => Level <= safeLevel;

    protected abstract DamageInfo.DamageType DamageType { get; }

    protected abstract string SaveKey { get; }

    protected void Add(float amount)
    {
        Level = Mathf.Clamp(Level + amount, 0f, maxLevel);
    }

    void Awake()
    {
        damageHandler = GetComponentInParent<FPPlayerDamageHandler>();
    }

    void Start()
    {
        Load();
    }

    void OnEnable()
    {
        EventManager.Instance.OnSaveGame += Save;
        EventManager.Instance.OnLevelReloadEnd += Load;
    }

    void OnDisable()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.OnSaveGame -= Save;
            EventManager.Instance.OnLevelReloadEnd -= Load;
        }
    }

    void Update()
    {
        if (TimeCounter.Instance == null)
            return;

        float deltaTime = TimeCounter.Instance.RealTimeDeltaTime;
        Add(-reduceSpeed * deltaTime);
        if (!IsSafe && damageHandler != null)
        {
            damageHandler.Damage(new DamageInfo(damagePerSecond * Level / maxLevel * deltaTime, null, DamageType));
        }
    }

    void Save()
    {
        PlayerSaveManager.AddSave(SaveKey, Level);
    }

    void Load()
    {
        Level = PlayerSaveManager.HasKey(SaveKey) ? PlayerSaveManager.LoadSave<float>(SaveKey) : 0f;
    }
}
