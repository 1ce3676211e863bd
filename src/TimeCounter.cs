using UnityEngine;

/// <summary>
/// The game's clock: game seconds counted from midnight of the first day, running TimeScale times
/// faster than real time. Saved with the game under "timeSinceStart".
/// </summary>
public class TimeCounter : Singleton<TimeCounter>
{
    public const float SecondsInHour = 3600f;
    public const float SecondsInDay = 24f * SecondsInHour;

    static readonly string saveKey = "timeSinceStart";

    [SerializeField]
    float startHour = 9f;

    [SerializeField]
    float timeScale = 10f;

    [SerializeField]
    float nightStartHour = 21f;

    [SerializeField]
    float nightEndHour = 6f;

    /// <summary>
    /// Game seconds that pass in one real second.
    /// </summary>
    public float TimeScale
    {
        get { return timeScale; }
        set { timeScale = value; }
    }

    public double TimeSinceStart { get; private set; }

    public double HoursSinceStart => TimeSinceStart / SecondsInHour;

    /// <summary>
    /// The time of day as a part of the day: 0.5 is noon.
    /// </summary>
    public double NormalizedTimeOfDay => CalculateNormalizedTimeOfDay(TimeSinceStart);

    public bool IsNight
    {
        get
        {
            double hour = NormalizedTimeOfDay * 24.0;
            return hour >= nightStartHour || hour < nightEndHour;
        }
    }

    /// <summary>
    /// True once the saved time is loaded.
    /// </summary>
    public bool IsReady { get; private set; }

    /// <summary>
    /// Game seconds of this frame.
    /// </summary>
    public float DeltaTime => Time.deltaTime * timeScale;

    /// <summary>
    /// Real seconds of this frame.
    /// </summary>
    public float RealTimeDeltaTime => Time.deltaTime;

    public static double CalculateNormalizedTimeOfDay(double timeSinceStart)
    {
        double time = timeSinceStart % SecondsInDay;
        return (time < 0 ? time + SecondsInDay : time) / SecondsInDay;
    }

    void Start()
    {
        Load();
        IsReady = true;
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

    protected virtual void Update()
    {
        Advance(DeltaTime);
    }

    protected void Advance(double gameSeconds)
    {
        TimeSinceStart += gameSeconds;
    }

    void Save()
    {
        PlayerSaveManager.AddSave(saveKey, TimeSinceStart);
    }

    void Load()
    {
        TimeSinceStart = PlayerSaveManager.HasKey(saveKey) ? PlayerSaveManager.LoadSave<double>(saveKey) : startHour * SecondsInHour;
    }
}
