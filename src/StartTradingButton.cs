/*
 * Wraps the Button on this GameObject. Clear removes only listeners added at runtime, not ones set
 * in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartTradingButton : MonoBehaviour
{
    public void AddListener(UnityEngine.Events.UnityAction onClick)
    {
        GetComponent<Button>().onClick.AddListener(onClick);
    }

    public void Clear()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }
}
