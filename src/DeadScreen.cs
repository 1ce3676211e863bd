using UnityEngine;

/// <summary>
/// Singleton-style access to the death screen window; it shows when the player dies and hides when
/// the level reload ends.
/// </summary>
public class DeadScreen : BaseUIWindow
{
    public static DeadScreen Instance
    {
        get
        {
            if (deadScreen == null)
            { 
                deadScreen = FindObjectOfType<DeadScreen>(); 
            }

            return deadScreen;
        }
    }
    static DeadScreen deadScreen;

    [SerializeField]
    private Transform dialogue;

    public override void SetActive(bool enable)
    {
        base.SetActive(enable);
    }

    void OnEnable()
    {
        EventManager.Instance.OnPlayerDie += OnPlayerDie;
        EventManager.Instance.OnLevelReloadEnd += OnLevelReloadEnd;
    }

    void OnDisable()
    {
        EventManager.Instance.OnPlayerDie -= OnPlayerDie;
        EventManager.Instance.OnLevelReloadEnd -= OnLevelReloadEnd;
    }

    void OnPlayerDie(Player player)
    {
        SetActive(true);
    }

    void OnLevelReloadEnd()
    {
        SetActive(false);
    }
}
