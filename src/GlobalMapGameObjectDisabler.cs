/*
 * Keeps its GameObject active only outside the global map: Awake sets the first state from
 * GlobalMapController.IsGlobalMapLevel, and the enter and exit events switch it off and on.
 */
using UnityEngine;

public class GlobalMapGameObjectDisabler : MonoBehaviour
{
	private void Awake()
	{
		// Subscribed in Awake and removed only in OnDestroy, so the handlers keep working while
		// the object is inactive.
		EventManager.Instance.OnEnterToGlobalMap += OnEnterToGlobalMap;
		EventManager.Instance.OnExitFromGlobalMap += OnExitFromGlobalMap;
		SetState(!GlobalMapController.IsGlobalMapLevel);
	}

	private void OnDestroy()
	{
		if (EventManager.Instance == null)
			return;

		EventManager.Instance.OnEnterToGlobalMap -= OnEnterToGlobalMap;
		EventManager.Instance.OnExitFromGlobalMap -= OnExitFromGlobalMap;
    }

	private void SetState(bool state)
	{
		this.gameObject.SetActive(state);
	}

	private void OnEnterToGlobalMap()
	{
		SetState(false);
	}

	private void OnExitFromGlobalMap()
	{
		SetState(true);
	}
}
