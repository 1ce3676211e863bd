/*
 * Stops this object's CanvasGroup from catching raycasts while a global map level is active and
 * restores it elsewhere. Awake uses the same subscribe-then-apply pattern as
 * GlobalMapBehaviourDisabler.
 */
using UnityEngine;

public class GlobalMapDropDisabler : MonoBehaviour
{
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
		if (EventManager.Instance == null)
		{
			return;
		}
		EventManager.Instance.OnEnterToGlobalMap -= OnEnterToGlobalMap;
		EventManager.Instance.OnExitFromGlobalMap -= OnExitFromGlobalMap;
	}

	private void OnEnterToGlobalMap()
	{
        // The CanvasGroup is looked up on each call, so it must sit on this same object.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
	}
	private void OnExitFromGlobalMap()
	{
		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}
}
