/*
 * Marks a scene as a global map level through a static reference kept the same way as in
 * EncounterController. It announces entering and leaving the map through EventManager. Enabling
 * sends the enter event and starts listening for exit events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalMapController : MonoBehaviour
{
    private static GlobalMapController controller;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void FindController()
    {
        SceneManager.activeSceneChanged += (from, to) =>
        {
            controller = FindObjectOfType<GlobalMapController>();
        };
    }

    public static GlobalMapController Controller
    {
        get
        {
            return controller;
        }
    }
    public static bool IsGlobalMapLevel
    {
        get
        {
            return Controller != null;
        }
    }

	/// <summary>
	/// Set when an exit event arrives while enabled, so OnDisable does not send a second exit.
	/// </summary>
	private bool onExitWasSent;

    private void Awake()
    {
        controller = this;
    }

    private void OnDestroy()
    {
        if (controller == this)
        {
            controller = null;
        }
    }

    private void OnEnable()
    {
        // Reset here because the same instance can be disabled and enabled again.
        onExitWasSent = false;
        EventManager.Instance.SendEnterToGlobalMap();
        EventManager.Instance.OnExitFromGlobalMap += OnExit;
    }

    private void OnExit()
    {
        onExitWasSent = true;
    }

    private void OnDisable()
    {
        EventManager.Instance.OnExitFromGlobalMap -= OnExit;

        if (EventManager.Instance != null && !onExitWasSent)
        {
            EventManager.Instance.SendExitFromGlobalMap();
        }
    }
}
