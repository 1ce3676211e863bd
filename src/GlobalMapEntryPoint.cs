/*
 * Marks a spot on the global map where a GlobalMapCharacter can leave through the Teleport on the
 * same GameObject. Start waits for ItemDatabase to be ready, then reads the saved open and
 * visibility flags under keys built from the teleport's scene path and tag. When a ready character
 * enters the trigger of an open point while no level is loading, it waits for the inventory to
 * close and shows GlobalMapTransferDialogue. Go calls Teleport.OnUse for the player on the next
 * frame, and Cancel restores the character's movement. OpenLocation marks the point visible and
 * defers writing that flag to the next game save.
 */
using Localization;
using UnityEngine;
using System.Collections;

public class GlobalMapEntryPoint : MonoBehaviour
{
	/// <summary>
	/// Needs a Teleport on the same GameObject, because the image is read from it.
	/// </summary>
	public Texture2D Image { get { return GetComponent<Teleport>().Image; } }

	[SerializeField]
	private Transform destianationPoint;
	/// <summary>
	/// Falls back to this object's own transform when no destination point is assigned.
	/// </summary>
	public Transform DestianationPoint
	{
		get
		{
			if (destianationPoint == null)
				return transform;
			else
				return destianationPoint;
		}
	}

	/// <summary>
	/// Stays false unless Start finds a Teleport that uses a tag, so a point without one never
	/// reacts in OnTriggerEnter.
	/// </summary>
	private bool isOpen;
	[SerializeField]
	private bool isOpenByDefault = true;

	public static UnityEngine.Events.UnityEvent OnRebuildOpenLocationsList { get { return onRebuildOpenLocationsList; } }

	/// <summary>
	/// One static event shared by every entry point; it fires when a saved visibility is loaded,
	/// when a location opens and when a character enters.
	/// </summary>
	private static UnityEngine.Events.UnityEvent onRebuildOpenLocationsList = new UnityEngine.Events.UnityEvent();

	public bool IsOpen { get { return isOpen; } }

	[SerializeField]
	private LocalizedStringBundle pointName;

	public LocalizedStringBundle PointName { get { return pointName; } }

	[SerializeField]
	private LocalizedStringBundle description;
	public LocalizedStringBundle Description { get { return description; } }

	private bool isVisible;

	public bool IsVisible { get { return isVisible; } }

	private IEnumerator Start ()
	{
		var waitForEndOfFrame = new WaitForEndOfFrame ();
		while (!ItemDatabase.Instance.Ready)
		{
			yield return waitForEndOfFrame;
		}

		var teleport = GetComponent<Teleport> ();
		if (teleport && teleport.Transfer.UseTag)
		{
			// The same scene path plus tag key is written by GlobalMapEntryPointOpenStateChanger,
			// which is how another object can open this point.
			var tag = teleport.Transfer.Scene.ScenePath + teleport.Transfer.Tag;

			if (PlayerSaveManager.HasKey (tag))
				isOpen = PlayerSaveManager.LoadSave<bool> (tag);
			else
				isOpen = isOpenByDefault;

			// The visibility key is the open-state key plus a fixed suffix, and OpenLocation
			// writes under the same key.
			var visibilityTag = teleport.Transfer.Scene.ScenePath + teleport.Transfer.Tag + " visibility state";
			if (PlayerSaveManager.HasKey (visibilityTag))
			{
				isVisible = PlayerSaveManager.LoadSave<bool> (visibilityTag);
				OnRebuildOpenLocationsList.Invoke ();
			}
			else
				isVisible = false;
		}
	}

	public void OpenLocation()
	{
		isVisible = true;

		var teleport = GetComponent<Teleport>();
		var tag = teleport.Transfer.Scene.ScenePath + teleport.Transfer.Tag + " visibility state";

		// The saver writes the key and value at the next game save and then detaches itself; a
		// level reload that starts before that save drops the pending write.
		var saver = new OpenLocationStateSaver();
		saver.id = tag;
		saver.state = isVisible;
		EventManager.Instance.OnSaveGame += saver.Save;
		EventManager.Instance.OnLevelReloadStart += saver.Unsubscribe;
		OnRebuildOpenLocationsList.Invoke();
	}

	private class OpenLocationStateSaver
	{
		public string id;
		public bool state;

		public void Unsubscribe()
		{
			EventManager.Instance.OnSaveGame -= Save;
		}

		public void Save()
		{
			PlayerSaveManager.AddSave(id, state);
			EventManager.Instance.OnSaveGame -= Save;
		}
	}

	private void OnDrawGizmos ()
	{
		var color = Color.green;
		color.a = 0.5f;

		Gizmos.color = color;
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawCube (Vector3.zero, Vector3.one);
	}

	private IEnumerator WaitForCloseInventoryAndShowWindow (GlobalMapCharacter character)
	{
		// Yields one frame at a time, so the dialogue appears only after the inventory has closed.
		while (Inventory.Instance.isActive)
			yield return null;

		if (character == null)
			yield break;

		var transferDialogue = FindObjectOfType<GlobalMapTransferDialogue>();
		if (transferDialogue == null)
			yield break;

		// Go loads the level through LoadLevel, and Cancel hands control back to the character.
		transferDialogue.Show(this, () => { StartCoroutine(LoadLevel()); }, () => { character.RestoreMovement(); });
	}

	private void OnTriggerEnter(Collider other)
	{
		if (SceneLoadManager.Instance.LevelLoading)
			return;

		if (!isOpen)
			return;

		var character = other.GetComponent<GlobalMapCharacter>();
		if (character == null)
			return;

		if (!character.IsReadyToTransfer)
			return;

		character.OnEnterEntryPoint();
		StartCoroutine(WaitForCloseInventoryAndShowWindow(character));

        onRebuildOpenLocationsList.Invoke();
	}

	private IEnumerator LoadLevel()
	{
		// Teleports one frame after the Go click, and returns without doing anything if the
		// Teleport is missing.
		yield return null;

		var teleport = GetComponent<Teleport>();
		if (!teleport)
			yield break;

		teleport.OnUse (Player.Instance);
	}
}
