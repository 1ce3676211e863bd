/*
 * A single process-wide hub through which gameplay, UI, save and input code notify each other.
 * Most Send methods invoke their delegate only if anyone is subscribed. SaveGame and LoadGame
 * invoke each handler separately so one failure does not stop the rest, and SaveGame then writes
 * the save file. An input-freeze section keeps a list of locker objects and raises OnFreezeInput
 * when the first locker arrives and when the list empties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager
{
	/// <summary>
	/// Created once on first use and never replaced, so subscribers from every scene share the same
	/// handler lists and stay referenced until they unsubscribe.
	/// </summary>
	private static readonly EventManager instance = new EventManager();

	public static EventManager Instance => instance;

	/// <summary>
	/// A plain delegate field: assigning it replaces any previous provider, and callers must check
	/// it for null before invoking.
	/// </summary>
	public Func<InteractionObject> GetLookItem;

	public event Action OnSleepStart;

	public event Action OnSleepEnd;

	public void SendStartSleep()
	{
		// Raising an event with no subscribers would throw NullReferenceException, hence the check
		// in every Send method. A handler that throws here stops the handlers after it, unlike in
		// SaveGame and LoadGame.
		if (this.OnSleepStart != null)
		{
			this.OnSleepStart();
		}
	}

	public event Action OnGameExit;

	public void SendOnGameExit()
	{
		if (this.OnGameExit != null)
		{
			this.OnGameExit();
		}
	}

	public event Action<bool> OnPreviewStateChanged;

	public void SendPreviewStateChanged(bool state)
	{
		if (this.OnPreviewStateChanged != null)
		{
			this.OnPreviewStateChanged(state);
		}
	}

	public event Action<bool> OnSetCameraRenderingState;

	public void SetCameraRenderingState(bool state)
	{
		if (this.OnSetCameraRenderingState != null)
		{
			this.OnSetCameraRenderingState(state);
		}
	}

	public void SendEndSleep()
	{
		if (this.OnSleepEnd != null)
		{
			this.OnSleepEnd();
		}
	}

	/// <summary>
	/// The members declared as plain Action fields rather than events can be assigned with = or
	/// invoked from outside this class, so a single = drops every other subscriber.
	/// </summary>
	public Action<Collider, Collider> OnViewFieldEnter;

	public Action<Collider, Collider> OnViewFieldExit;

	public Action<InteractionObject> OnGetInteractionObject;

	public Action<InteractionObject> OnDestroyPickUpItem;

	public Action<bool> OnPropertiesPopupStateChanged;

	public Action<bool> OnInventoryAccessStateChanged;

	public void SendInventoryAccessStateChanged(bool newState)
	{
		if (this.OnInventoryAccessStateChanged != null)
		{
			this.OnInventoryAccessStateChanged(newState);
		}
	}

	public Action<int, int> OnAmmoChanged;

	/// <summary>
	/// Both values are passed to subscribers unchanged; this class does not compare them.
	/// </summary>
	public void SendOnAmmoChanged(int current, int newValue)
	{
		if (this.OnAmmoChanged != null)
		{
			this.OnAmmoChanged(current, newValue);
		}
	}

	public Action<bool> OnTopPanelStateChanged;

	public void SendTopPanelStateChanged(bool state)
	{
		if (this.OnTopPanelStateChanged != null)
		{
			this.OnTopPanelStateChanged(state);
		}
	}

	public Action<bool> OnZoomAllowmentStateChanged;

	public void SendZoomAllowmentStateChanged(bool newState)
	{
		if (this.OnZoomAllowmentStateChanged != null)
		{
			this.OnZoomAllowmentStateChanged(newState);
		}
	}

	public Action OnEnterToGlobalMap;

	public Action OnExitFromGlobalMap;

	public Action OnConversationTrade;

	public Action<Weapon> onWeaponWeared;

	public Action<Weapon> onWeaponTakeOff;

	public void SendEnterToGlobalMap()
	{
		if (this.OnEnterToGlobalMap != null)
		{
			this.OnEnterToGlobalMap();
		}
	}

	public void SendExitFromGlobalMap()
	{
		if (this.OnExitFromGlobalMap != null)
		{
			this.OnExitFromGlobalMap();
		}
	}

	public void ConversationTrade()
	{
		if (this.OnConversationTrade != null)
		{
			this.OnConversationTrade();
		}
	}

	public void SendOnWeaponWeared(Weapon weapon)
	{
		if (this.onWeaponWeared != null)
		{
			this.onWeaponWeared(weapon);
		}
	}

	public void SendWeaponTakeOff(Weapon weapon)
	{
		if (this.onWeaponTakeOff != null)
		{
			this.onWeaponTakeOff(weapon);
		}
	}

	public void SendOnPropertiesPopupStateChanged(bool state)
	{
		if (this.OnPropertiesPopupStateChanged != null)
		{
			this.OnPropertiesPopupStateChanged(state);
		}
	}

	public Action OnStartConversation;

	public Action OnStopConversation;

	public Action<Bullet, Transform> OnFireBullet;

	/// <summary>
	/// A single provider delegate: its most recent assignment decides which ItemHolder callers get
	/// back.
	/// </summary>
	public GetItemHolder GetBox;

	public void SendStartConversation()
	{
		if (this.OnStartConversation != null)
		{
			this.OnStartConversation();
		}
	}

	public void SendStopConversation()
	{
		if (this.OnStopConversation != null)
		{
			this.OnStopConversation();
		}
	}

	public event Action OnReborn;

	public void SendOnReborn()
	{
		if (this.OnReborn != null)
		{
			this.OnReborn();
		}
	}

	public event Action<NPC> OnRefreshIconsHighlight;

	public void RefreshIconsHighlight(NPC npc)
	{
		if (this.OnRefreshIconsHighlight != null)
		{
			this.OnRefreshIconsHighlight(npc);
		}
	}

	public event Action OnCloseShop;

	public void CloseShop()
	{
		if (this.OnCloseShop != null)
		{
			this.OnCloseShop();
		}
	}

	public event Action<bool> OnHideWeapon;

	public void HideWeapon(bool state)
	{
		if (this.OnHideWeapon != null)
		{
			this.OnHideWeapon(state);
		}
	}

	public event Action<Player> OnPlayerDie;

	public void PlayerDie(Player player)
	{
		if (this.OnPlayerDie != null)
		{
			this.OnPlayerDie(player);
		}
	}

	public event Action<CrosshairSetup> OnUpdateCrosshair;

	public void UpdateCrosshair(CrosshairSetup view)
	{
		if (this.OnUpdateCrosshair != null)
		{
			this.OnUpdateCrosshair(view);
		}
	}

	public event Action OnGameSaved;

	public void GameSaved()
	{
		if (this.OnGameSaved != null)
		{
			this.OnGameSaved();
		}
	}

	public event Action<bool> OnLevelSplashScreenStateChanged;

	public void SendLevelSplashScreenStateChanged(bool state)
	{
		if (this.OnLevelSplashScreenStateChanged != null)
		{
			this.OnLevelSplashScreenStateChanged(state);
		}
	}

	public event Action OnSaveGame;

	public void SaveGame()
	{
		if (this.OnSaveGame != null)
		{
			// Unreferenced assets are unloaded before any saver runs, and again after writing.
			Resources.UnloadUnusedAssets();
			// Each handler runs on its own through DynamicInvoke so one failing saver does not
			// stop the others from adding data. DynamicInvoke wraps a handler's exception in
			// TargetInvocationException, which is why the log reads InnerException.
			Delegate[] invocationList = this.OnSaveGame.GetInvocationList();
			foreach (Delegate @delegate in invocationList)
			{
				try
				{
					@delegate.DynamicInvoke();
				}
				catch (Exception ex)
				{
					Debug.LogError("Something failed while saving " + ex.InnerException.Message + " " + ex.InnerException.StackTrace);
				}
			}
			// The file is written only after every handler has run, and only when at least one
			// handler is subscribed; with none, nothing is written.
			PlayerSaveManager.WriteSave();
			GC.Collect();
			Resources.UnloadUnusedAssets();
		}
	}

	public event Action onPlayerMovedToStartPlace;

	public void SendOnPlayerMovedToStartPlace()
	{
		if (this.onPlayerMovedToStartPlace != null)
		{
			this.onPlayerMovedToStartPlace();
		}
	}

	public event Action<Transfer> OnBeforeSceneChanged;

	public void BeforeSceneChanged(Transfer point)
	{
		if (this.OnBeforeSceneChanged != null)
		{
			this.OnBeforeSceneChanged(point);
		}
	}

	public event Action<Transfer> OnSceneChanged;

	public void SceneChanged(Transfer point)
	{
		if (this.OnSceneChanged != null)
		{
			this.OnSceneChanged(point);
		}
	}

	public event Action OnLevelReloadStart;

	public void RestartGame()
	{
		// Sound is muted before listeners hear about the reload, and this method does not unmute
		// it.
		Singleton<AudioManager>.Instance.MuteSound(mute: true);
		if (this.OnLevelReloadStart != null)
		{
			this.OnLevelReloadStart();
		}
		// The level restart happens whether or not anyone listens to OnLevelReloadStart.
		Singleton<ApplicationManager>.Instance.RestartSaveLevel();
	}

	public event Action<Texture2D> OnSetLoadingScreen;

	public void SendOnSetLoadingScreen(Texture2D texture)
	{
		if (this.OnSetLoadingScreen != null)
		{
			this.OnSetLoadingScreen(texture);
		}
	}

	public event Action OnLoadFinalStage;

	public void LoadFinalStage()
	{
		if (this.OnLoadFinalStage != null)
		{
			this.OnLoadFinalStage();
		}
	}

	public event Action OnStartAI;

	public void StartAI()
	{
		if (this.OnStartAI != null)
		{
			this.OnStartAI();
		}
	}

	public event Action OnLoadGame;

	public void LoadGame()
	{
		if (this.OnLoadGame != null)
		{
			// Same per-handler isolation as SaveGame, but exception details are not logged and
			// nothing is written afterwards.
			Delegate[] invocationList = this.OnLoadGame.GetInvocationList();
			foreach (Delegate @delegate in invocationList)
			{
				try
				{
					@delegate.DynamicInvoke();
				}
				catch
				{
					Debug.LogError("Something went wrong while loading");
				}
			}
		}
	}

	public event Action OnLevelReloadEnd;

	public void LevelReloadEnd()
	{
		if (this.OnLevelReloadEnd != null)
		{
			this.OnLevelReloadEnd();
		}
	}

	public event Action<int> OnUpdateZoom;

	public void UpdateZoom(int step)
	{
		if (this.OnUpdateZoom != null)
		{
			this.OnUpdateZoom(step);
		}
	}

	public event Action<int> OnUseSlot;

	public void UseSlot(int index)
	{
		if (this.OnUseSlot != null)
		{
			this.OnUseSlot(index);
		}
	}

	public event ItemAction OnPickUpItem;

	public void PickUp(BaseItem item)
	{
		if (this.OnPickUpItem != null)
		{
			this.OnPickUpItem(item);
		}
	}

	public event ItemAction OnDropItem;

	public void DropItem(BaseItem item)
	{
		if (this.OnDropItem != null)
		{
			this.OnDropItem(item);
		}
	}

	public event ItemActionBool OnItemBacklight;

	public void ItemBacklight(BaseItem item, bool enable)
	{
		if (this.OnItemBacklight != null)
		{
			this.OnItemBacklight(item, enable);
		}
	}

	public event ItemActionBool OnHighlightWeaponItemForAmmo;

	public void HighllightWeaponForAmmo(AmmoItem item, bool state)
	{
		if (this.OnHighlightWeaponItemForAmmo != null)
		{
			this.OnHighlightWeaponItemForAmmo(item, state);
		}
	}

	public event IconAction OnUseItem;

	public void UseItem(IconItem icon)
	{
		if (this.OnUseItem != null)
		{
			this.OnUseItem(icon);
		}
	}

	public event Action<bool> OnAimStateChanged;

	public void ChangeAimState(bool state)
	{
		if (this.OnAimStateChanged != null)
		{
			this.OnAimStateChanged(state);
		}
	}

	public event Action<AnimatorStateInfo> OnEnterFireState;

	public void EnterFireState(AnimatorStateInfo state)
	{
		if (this.OnEnterFireState != null)
		{
			this.OnEnterFireState(state);
		}
	}

	public event Action OnExitFireState;

	public void ExitFireState()
	{
		if (this.OnExitFireState != null)
		{
			this.OnExitFireState();
		}
	}

	public event Action<AnimatorStateInfo> OnEnterReloadState;

	public void EnterReloadState(AnimatorStateInfo info)
	{
		if (this.OnEnterReloadState != null)
		{
			this.OnEnterReloadState(info);
		}
	}

	public event Action OnExitReloadState;

	public void ExitReloadState()
	{
		if (this.OnExitReloadState != null)
		{
			this.OnExitReloadState();
		}
	}

	public event Action OnEnterZoomState;

	public void EnterZoomState()
	{
		if (this.OnEnterZoomState != null)
		{
			this.OnEnterZoomState();
		}
	}

	public event Action<bool> OnSniperZoom;

	public void SniperZoom(bool enable)
	{
		if (this.OnSniperZoom != null)
		{
			this.OnSniperZoom(enable);
		}
	}

	public event Action OnExitZoomState;

	public void ExitZoomState()
	{
		if (this.OnExitZoomState != null)
		{
			this.OnExitZoomState();
		}
	}

	public event Action OnExitPutAwayState;

	public void ExitPutAwayState()
	{
		if (this.OnExitPutAwayState != null)
		{
			this.OnExitPutAwayState();
		}
	}

	public event Action OnShowNotEnoughMoneyMessage;

	public void ShowNotEnoughMoneyMessage()
	{
		if (this.OnShowNotEnoughMoneyMessage != null)
		{
			this.OnShowNotEnoughMoneyMessage();
		}
	}

	public event Action<Action, float> OnTryForceSell;

	/// <summary>
	/// The callback and amount go to subscribers unchanged; whether the callback runs is up to
	/// them.
	/// </summary>
	public void TryForceSell(Action callback, float money)
	{
		if (this.OnTryForceSell != null)
		{
			this.OnTryForceSell(callback, money);
		}
	}

	#region INPUT_FREEZE

	/// <summary>
	/// Reading this property also prunes null and destroyed lockers, so the count can drop without
	/// OnFreezeInput(false) being raised. Example: if the only locker is destroyed without calling
	/// UnlockInput, this returns false but no unfreeze event fires.
	/// </summary>
	public bool IsInputFreezed
	{
		get
		{
			lockers.RemoveAll(ShouldRemoveLocker);
			return lockers.Count != 0;
		}
	}

	/// <summary>
	/// Duplicates are allowed. The same locker locked twice must be unlocked twice, because Remove
	/// takes out only one occurrence.
	/// </summary>
	private List<object> lockers = new List<object>();

	public void LockInput(object locker)
	{
		lockers.Add(locker);
		// Raised only when the count becomes exactly 1. Stale entries are not pruned here, so if a
		// destroyed locker is still listed, adding a new one gives a count of 2 and no freeze
		// event.
		if (lockers.Count == 1 && this.OnFreezeInput != null)
		{
			this.OnFreezeInput(obj: true);
		}
	}

	private static bool ShouldRemoveLocker(object obj)
	{
		// UnityEngine.Object overloads ==, so a destroyed component equals null even while the
		// reference is still held; other objects are removed only when truly null.
		return (obj is UnityEngine.Object) ? (obj as UnityEngine.Object == null) : (obj == null);
	}

	public void UnlockInput(object locker)
	{
		// Removing a locker that was never added does nothing.
		lockers.Remove(locker);
		lockers.RemoveAll(ShouldRemoveLocker);
		// The unfreeze event fires whenever the list is empty afterwards, even if it was already
		// empty, so extra UnlockInput calls repeat it.
		if (lockers.Count == 0 && this.OnFreezeInput != null)
		{
			this.OnFreezeInput(obj: false);
		}
	}

	public event Action<bool> OnFreezeInput;

	public event Action<bool> OnWeaponZoom;

	public void WeaponZoom(bool enable)
	{
		if (this.OnWeaponZoom != null)
		{
			this.OnWeaponZoom(enable);
		}
	}

	public event Action<float> OnUpdatePlayerItemsWeight;

	public void UpdatePlayerItemsWeight(float n_weight)
	{
		if (this.OnUpdatePlayerItemsWeight != null)
		{
			this.OnUpdatePlayerItemsWeight(n_weight);
		}
	}

	#endregion

	public delegate ItemHolder GetItemHolder();

	public delegate void IconAction(IconItem item);

	public delegate void IconWearAction(IconItem item, bool playSound);

	public delegate void ItemAction(BaseItem item);

	public delegate void ItemActionBool(BaseItem item, bool enable);
}
