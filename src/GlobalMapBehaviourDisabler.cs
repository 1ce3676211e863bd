/*
 * Turns a list of behaviours off while a global map level is active and back on when it is left.
 * Awake subscribes to the enter and exit events and then applies the current state directly, since
 * the events only arrive on later transitions.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalMapBehaviourDisabler : MonoBehaviour
{
    [SerializeField]
    private List<Behaviour> behaviours;

    private void Awake()
    {
        EventManager.Instance.OnEnterToGlobalMap += OnEnterToGlobalMap;
        EventManager.Instance.OnExitFromGlobalMap += OnExitFromGlobalMap;

        if (GlobalMapController.IsGlobalMapLevel)
        {
            OnEnterToGlobalMap();
        }
        else
        {
            OnExitFromGlobalMap();
        }
    }

    private void OnDestroy()
    {
        // Skips unsubscribing when no EventManager instance is left.
        if (EventManager.Instance == null)
        {
            return;
        }
        EventManager.Instance.OnEnterToGlobalMap -= OnEnterToGlobalMap;
        EventManager.Instance.OnExitFromGlobalMap -= OnExitFromGlobalMap;
    }

    private void OnEnterToGlobalMap()
    {
        for(int i = 0; i < behaviours.Count; i++)
        {
            // Null entries, including destroyed behaviours, are skipped.
            if (behaviours[i] == null)
            {
                continue;
            }

            behaviours[i].enabled = false;
        }
    }
    private void OnExitFromGlobalMap()
    {
        for (int i = 0; i < behaviours.Count; i++)
        {
            if (behaviours[i] == null)
            {
                continue;
            }

            behaviours[i].enabled = true;
        }
    }
}
