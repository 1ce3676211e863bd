using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ThrowButton : MonoBehaviour
{
	private int pushedFrame = -1;

	private Thrower thrower;

	private bool isInSafeZone;

	private CanvasGroup group;

	public void SetSafeZoneState(bool state)
	{
		isInSafeZone = state;
	}

	/// <summary>
	/// True on exactly one frame, two frames after the press and only outside the safe zone; e.g. a
	/// press on frame 100 makes this true on frame 102 only, even if the button is still held.
	/// </summary>
	public bool StartThrow => !isInSafeZone && Time.frameCount == pushedFrame + 2;

	/// <summary>
	/// Stays true from press until release, because OnPointerUp resets pushedFrame to -1.
	/// </summary>
	public bool Wait => pushedFrame > 0;

	private void Disable()
	{
		base.gameObject.SetActive(value: false);
	}

	private void Enable()
	{
		base.gameObject.SetActive(value: true);
	}

	private void DisableIfShiper()
	{
		base.gameObject.SetActive(!Singleton<Player>.Instance.FPPlayer.IsSniper());
	}

	/// <summary>
	/// Hides the button while binoculars are in use, and during zoom only for a sniper; either view
	/// ending reactivates it. Needs CanvasGroup and EventTrigger on the same object.
	/// </summary>
	private void Start()
	{
		Singleton<Player>.Instance.FPPlayer.Binoculars.StartCallbacks += Disable;
		Singleton<Player>.Instance.FPPlayer.Binoculars.StopCallbacks += Enable;
		Singleton<Player>.Instance.FPPlayer.Zoom.StartCallbacks += DisableIfShiper;
		Singleton<Player>.Instance.FPPlayer.Zoom.StopCallbacks += Enable;
		group = GetComponent<CanvasGroup>();
		thrower = UnityEngine.Object.FindObjectOfType<Thrower>();
		EventTrigger trigger = GetComponent<EventTrigger>();
		EventTrigger.Entry pointerDown = new EventTrigger.Entry();
		pointerDown.eventID = EventTriggerType.PointerDown;
		pointerDown.callback.AddListener(OnPointerDown);
		EventTrigger.Entry pointerUp = new EventTrigger.Entry();
		pointerUp.eventID = EventTriggerType.PointerUp;
		pointerUp.callback.AddListener(OnPointerUp);
		trigger.triggers.Add(pointerDown);
		trigger.triggers.Add(pointerUp);
	}

	private void OnDestroy()
	{
		// Player or FPPlayer may already be gone at teardown, so unsubscribing is skipped then.
		if (!(Singleton<Player>.Instance == null))
		{
			if (!(Singleton<Player>.Instance.FPPlayer == null))
			{
				Singleton<Player>.Instance.FPPlayer.Binoculars.StartCallbacks -= Disable;
				Singleton<Player>.Instance.FPPlayer.Binoculars.StopCallbacks -= Enable;
				Singleton<Player>.Instance.FPPlayer.Zoom.StartCallbacks -= DisableIfShiper;
				Singleton<Player>.Instance.FPPlayer.Zoom.StopCallbacks -= Enable;
			}
		}
	}

	private void OnPointerUp(BaseEventData eventData)
	{
		pushedFrame = -1;
	}

	private void OnPointerDown(BaseEventData eventData)
	{
		pushedFrame = Time.frameCount;
	}

	private void Update()
	{
		// Outside throwing or on the global map the button is invisible but not
		// click-through-proof. In the safe zone it shows at half alpha and ignores input while
		// still blocking raycasts.
		bool canThrow = thrower.Active && !GlobalMapController.IsGlobalMapLevel;
		group.interactable = canThrow && !isInSafeZone;
		group.blocksRaycasts = canThrow;
		group.alpha = ((!canThrow) ? 0f : ((!isInSafeZone) ? 1f : 0.5f));
	}
}
