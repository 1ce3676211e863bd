/*
 * An interactable item container. When used, a locked box first tries an attached ILock and
 * otherwise starts an attached mini-game, while an unlocked box loads its items if needed and
 * shows them in the DropBag together with npcProvider. The locked flag is written and read through
 * PlayerSaveManager on the EventManager save and load events, and one read also runs in Awake.
 * Separately, the INPCStateSaver members carry the id key pair as JSON so it can be restored from
 * an NPC's saved state.
 */
using System;
using Localization;
using MiniGames;
using Newtonsoft.Json.Linq;
using TacticalAI;
using UnityEngine;
using UnityEngine.Events;

public class Box : ItemHolder, InteractionObject, IInteractionStartInfoProvider, IInteractionInfoProvider, IInteractionStopInfoProvider, INPCStateSaver, IStartNPCHandler, IAdditionalTextProvider, IEnableHandler
{
	[Serializable]
	private class BoxSaveInfo
	{
		public string key;
	}

	[SerializeField]
	private bool resetOnEnterEncounter = true;

	[SerializeField]
	private bool canBeCleared = true;

	private IDamagable damagableOwner;

	[SerializeField]
	private bool locked;

	[SerializeField]
	private NPC npcProvider;

	[SerializeField]
	private LocalizedStringBundle m_name;

	[SerializeField]
	private Sprite m_icon;

	[SerializeField]
	private Sprite m_photo;

	[SerializeField]
	private AudioClip m_openSound;

	[SerializeField]
	private AudioClip m_closeSound;

	[SerializeField]
	protected UnityEvent onInteractionStart;

	[SerializeField]
	protected UnityEvent onInteractionFinish;

	[SerializeField]
	protected UnityEvent onSeenByPlayer;

	/// <summary>
	/// Joined with SaveKey to form the PlayerSaveManager key for the locked flag, giving each box
	/// its own entry; a box whose SaveKey is null never persists its lock.
	/// </summary>
	private string lockState = "The door lock state ";

	public bool ResetOnEnterEncounter => resetOnEnterEncounter;

	public bool CanBeCleared => canBeCleared;

	public Sprite GetPhoto => m_photo;

	public virtual void Close()
	{
		Singleton<AudioManager>.Instance.PlaySound(base.transform, m_closeSound);
		onInteractionFinish.Invoke();
	}

	public void OnSeenByPlayer()
	{
		onSeenByPlayer.Invoke();
	}

	public void SetID(IDKeyPair pair)
	{
		id = pair;
		Unload();
	}

	/// <summary>
	/// Reports 0 instead of throwing when m_holder has not been created yet.
	/// </summary>
	public int ItemsCount => (m_holder != null) ? m_holder.Count : 0;

	public Sprite GetSprite
	{
		get
		{
			ILock @lock = GetComponent<ILock>();
			// The lock's image replaces m_icon only while the box is still locked and an ILock
			// with a non-null Image is attached.
			if (locked && @lock != null && @lock.Image != null)
			{
				return @lock.Image;
			}
			return m_icon;
		}
	}

	public string GetName => (string)m_name;

	public UnityEvent OnStartInteraction => onInteractionStart;

	public UnityEvent OnStopInteraction => onInteractionFinish;

	string INPCStateSaver.Tag => "Items";

	object INPCStateSaver.SaveInfo
	{
		get
		{
			// A null id is stored as a null key, which Restore treats as "leave id unchanged".
			return new BoxSaveInfo
			{
				key = ((id == null) ? null : JsonUtility.ToJson(id))
			};
		}
	}

	Color IAdditionalTextProvider.AdditionalTextColor
	{
		get
		{
			// With no player or no owning NPC the text is red; with both, it is gray unless the
			// NPC's target and the player's target are enemies.
			if (Singleton<Player>.Instance == null)
			{
				return Color.red;
			}
			if (npcProvider == null)
			{
				return Color.red;
			}
			return (!TargetScript.IsEnemies(npcProvider.Target, Singleton<Player>.Instance.TargetScript)) ? Color.gray : Color.red;
		}
	}

	string IAdditionalTextProvider.AdditionalText
	{
		get
		{
			// The Unity object check also treats a destroyed NPC as missing, giving empty text.
			return (!npcProvider) ? string.Empty : ((IAdditionalTextProvider)npcProvider).AdditionalText;
		}
	}

	public void Clear()
	{
		m_holder.Clear();
	}

	private void Awake()
	{
		// Looks in children, including inactive ones, before the parent chain; any IDamagable
		// found makes the box usable only once it is dead, as CanInteract checks.
		damagableOwner = GetComponentInChildren<IDamagable>(true);
		if (damagableOwner == null)
		{
			damagableOwner = GetComponentInParent<IDamagable>();
		}
		EventManager.Instance.OnSaveGame += OnSave;
		EventManager.Instance.OnLoadGame += OnLoad;
		// Applies any saved lock state at once, because the box may be created after the load
		// event has already fired.
		OnLoad();
	}

	private void OnDestroy()
	{
		// EventManager is a process-wide singleton, so without these removals it would keep
		// calling a destroyed box on every save and load.
		EventManager.Instance.OnSaveGame -= OnSave;
		EventManager.Instance.OnLoadGame -= OnLoad;
	}

	private void OnSave()
	{
		if (SaveKey != null)
		{
			PlayerSaveManager.AddSave(lockState + SaveKey, locked);
		}
	}

	private void OnLoad()
	{
		if (SaveKey != null)
		{
			string lockSaveKey = lockState + SaveKey;
			if (PlayerSaveManager.HasKey(lockSaveKey))
			{
				locked = PlayerSaveManager.LoadSave<bool>(lockSaveKey);
			}
		}
	}

	public void DoOpenBox()
	{
		if (!isLoaded)
		{
			// Items are loaded synchronously so the DropBag never opens on an unloaded holder.
			LoadItemsImmediately(false, null);
		}
		// A full garbage collection and unloading of unreferenced assets run on every open, before
		// the bag is shown.
		GC.Collect();
		Resources.UnloadUnusedAssets();
		Singleton<DropBag>.Instance.Open(this, npcProvider);
		Singleton<AudioManager>.Instance.PlaySound(base.transform, m_openSound);
		onInteractionStart.Invoke();
	}

	public void Unlock()
	{
		locked = false;
	}

	public virtual void OnUse(Player player)
	{
		if (locked)
		{
			// A successful TryOpen only clears the lock; the box opens on the next use. If it
			// stays locked and no MiniGameController is attached, the use does nothing.
			ILock @lock = GetComponent<ILock>();
			if (@lock != null && @lock.TryOpen())
			{
				locked = false;
			}
			if (locked)
			{
				MiniGameController miniGame = GetComponent<MiniGameController>();
				if (miniGame == null)
				{
					return;
				}
				miniGame.StartGame();
			}
		}
		else
		{
			DoOpenBox();
		}
	}

	public bool CanInteract(Player player)
	{
		// Without an IDamagable the component must be enabled and its object active; with one,
		// only death counts, so a living owner gives false and a dead owner gives true even if
		// this component is disabled.
		return (base.enabled && base.gameObject.activeInHierarchy && damagableOwner == null) || (damagableOwner != null && damagableOwner.IsDead);
	}

	void INPCStateSaver.Restore(object obj)
	{
		// obj is expected to be a BoxSaveInfo. A non-null key overwrites id in place, creating an
		// IDKeyPair only if none exists; if the result has an empty Key, that pair is destroyed
		// and id is cleared.
		BoxSaveInfo boxSaveInfo = obj as BoxSaveInfo;
		if (boxSaveInfo.key != null)
		{
			if (id == null)
			{
				id = ScriptableObject.CreateInstance<IDKeyPair>();
			}
			JsonUtility.FromJsonOverwrite(boxSaveInfo.key, id);
			if (string.IsNullOrEmpty(id.Key))
			{
				UnityEngine.Object.Destroy(id);
				id = null;
			}
		}
	}

	void IStartNPCHandler.StartNPC()
	{
		// Enabling the component is the whole start step, and OnObjectEnabled below reuses it.
		base.enabled = true;
	}

	void IEnableHandler.OnObjectEnabled()
	{
		((IStartNPCHandler)this).StartNPC();
	}
}
