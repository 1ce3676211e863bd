using UnityEngine;

/// <summary>
/// Singleton-style access to the death screen window; its show and hide behaviour comes from
/// BaseUIWindow.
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
}
