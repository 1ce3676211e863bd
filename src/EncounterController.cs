/*
 * Tracks the EncounterController of the loaded scene through a static field, so IsEncounterLevel
 * reports whether the current scene has one. The field is set in Awake and refreshed on each
 * active-scene change by a hook registered before any scene loads. It is cleared in OnDestroy only
 * when it still points at this instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EncounterController : MonoBehaviour
{
    private static EncounterController controller;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void FindController()
    {
        SceneManager.activeSceneChanged += (from, to) =>
        {
            controller = FindObjectOfType<EncounterController>();
        };
    }

    public static EncounterController Controller
    {
        get
        {
            return controller;
        }
    }
    public static bool IsEncounterLevel
    {
        get
        {
            return Controller != null;
        }
    }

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
}
