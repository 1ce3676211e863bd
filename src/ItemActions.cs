/*
 * Carries out item actions for every container: inventory, equipment, drop bag and the shop's buy
 * and sale lists. Most methods branch on the item's wearState to choose which container singleton
 * to call, and stacks with a count above one go through a quantity prompt whose response delegate
 * performs the move. DisableBacklight clears highlights around most moves, including linked ammo
 * and attachments for weapons. Equip detaches an item from its current place before equipping it,
 * and EqupmentTakeOff defers most container changes until the equipment removal callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ItemActions {
	/// <summary>
	/// Hands an icon to the container named by its wear state; null icons or items and all other
	/// states are ignored.
	/// </summary>
	public static void DestroyItem(IconItem item)
	{
		if (item == null || item.Item == null)
		{
			return;
		}
		switch (item.Item.wearState)
		{
		case WearState.Inventory:
			Inventory.Instance.DestroyEmptyItem(item);
			break;
		case WearState.Bag:
			DropBag.Instance.DestroyEmptyItem(item);
			break;
		case WearState.AllBuyItems: case WearState.ItemsForBuy: case WearState.AllSaleItems: case WearState.ItemsForSale:
			UIManager.Instance.RemoveEmptyItem(item);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Only UsedItem instances can be used; the highlight is cleared once a use empties the stack.
	/// </summary>
	public static void UseItem(IconItem icon)
	{
		if (!(icon.Item is UsedItem))
		{
			return;
		}
		(icon.Item as UsedItem).UseItem();
		if (icon.Item.Count == 0)
		{
			DisableBacklight(icon);
		}
	}
	
	/// <summary>
	/// Detaches the item in full first (takeAll and forceAll skip the quantity prompt), then passes
	/// it to Equpment.AddItem with the preferred slot.
	/// </summary>
	public static void Equip(IconItem icon, WearTypes prefferedSlot = WearTypes.None)
	{
		DisableBacklight(icon);
		switch (icon.Item.wearState)
		{
		case WearState.ItemsForSale:
			RemoveFromSale(icon, true);
			break;
		case WearState.Bag:
			BagTake(icon, true);
			break;
		case WearState.Player:
			EqupmentTakeOff(icon, true);
			break;
		default:
			break;
		}
		Equpment equpment = Equpment.Instance;
		equpment.AddItem(icon, true, prefferedSlot);
	}
	
	public static void ReloadWeapon(IconItem weapon)
	{
		(weapon.Item as WeaponItem).SetFullAmmo();
	}
	
	/// <summary>
	/// With a target, rounds merge into that ammo item only if the loaded ammo shares its prefab
	/// name; e.g. 5 unloaded into a target of 10 leaves 15. Returns false on a mismatch, on missing
	/// ammo, or when zero rounds come out.
	/// </summary>
	public static bool UnloadWeapon(IconItem icon, BaseItem target)
	{
		WeaponItem weaponItem = icon.Item as WeaponItem;
		if (target != null && (weaponItem.Ammo == null || weaponItem.Ammo.PrefabName != target.PrefabName))
		{
			return false;
		}
		if (target != null)
		{
			AmmoItem ammoItem = weaponItem.Unload();
			if (ammoItem.Count == 0)
			{
				return false;
			}
			target.Count += ammoItem.Count;
			PlayUnloadSound(icon);
			return true;
		}
		// Without a target, the ammo becomes a new icon in the container matching the weapon's
		// state; this path returns true even for an empty weapon.
		switch (icon.Item.wearState)
		{
		case WearState.Player:
			UnloadEquipedWeapon(icon);
			break;
		case WearState.Inventory:
			UnloadInventoryWeapon(icon);
			break;
		case WearState.AllSaleItems:
			UnloadSellWeapon(icon);
			break;
		default:
			break;
		}
		return true;
	}
	
	private static void UnloadSellWeapon(IconItem curIcon)
	{
		WeaponItem weaponItem = curIcon.Item as WeaponItem;
		if (weaponItem.Ammo == null || weaponItem.Ammo.Count == 0)
		{
			return;
		}
		AmmoItem ammoItem = weaponItem.Unload();
		UIManager.Instance.CreateSellIcon(ammoItem);
		PlayUnloadSound(curIcon);
	}
	
	/// <summary>
	/// Prefers the pickup prefab's own unload sound, else the shared unloadWeapon sound.
	/// </summary>
	private static void PlayUnloadSound(IconItem curIcon)
	{
		WeaponItem weaponItem = curIcon.Item as WeaponItem;
		ItemSoundProvider soundProvider = ObjectManager.Instance.GetPrefab(weaponItem.PickUpPath).GetComponent<ItemSoundProvider>();
		if (soundProvider != null && soundProvider.UnloadSound != null)
		{
			AudioManager.Instance.PlaySound(soundProvider.UnloadSound);
		}
		else
		{
			AudioManager.Instance.PlaySound("unloadWeapon");
		}
	}
	
	private static void UnloadInventoryWeapon(IconItem icon)
	{
		WeaponItem weaponItem = icon.Item as WeaponItem;
		if (weaponItem.Ammo == null || weaponItem.Ammo.Count == 0)
		{
			return;
		}
		// A zero-count result is skipped too, so no empty ammo icon is created.
		AmmoItem ammoItem = weaponItem.Unload();
		if (ammoItem.Count == 0)
		{
			return;
		}
		Inventory.Instance.CreateIcon(ammoItem, false);
		PlayUnloadSound(icon);
	}
	
	/// <summary>
	/// TryReload decides success; the ammo icon is destroyed once its count falls to zero or below.
	/// </summary>
	public static bool ReloadWeapon(IconItem icon, IconItem ammo)
	{
		WeaponItem weaponItem = icon.Item as WeaponItem;
		AmmoItem ammoItem = ammo.Item as AmmoItem;
		if (!weaponItem.TryReload(ammoItem))
		{
			return false;
		}
		ItemSoundProvider soundProvider = ObjectManager.Instance.GetPrefab(weaponItem.PickUpPath).GetComponent<ItemSoundProvider>();
		if (soundProvider != null && soundProvider.UnloadSound != null)
		{
			AudioManager.Instance.PlaySound(soundProvider.UnloadSound);
		}
		else
		{
			AudioManager.Instance.PlaySound("unloadWeapon");
		}
		if (ammo.Item.Count <= 0)
		{
			DestroyItem(ammo);
		}
		return true;
	}
	
	public static void MoveFromInventoryToDropBag(IconItem item, System.Action onCompleted = null)
	{
		// Stacks ask for a count; a worn item is taken off only when the whole stack moves, so a
		// partial move leaves it worn.
		if (item.Item.IsStackable && item.Item.Count > 1)
		{
			PopUpHowMany.Response response = delegate(IconItem movedItem, int count)
			{
				if (item.Item.IsWeared && count == item.Item.Count)
				{
					EqupmentTakeOff(item, false);
				}
				DropBag.Instance.AddItemFromInventory(movedItem, count, true);
				AudioManager.Instance.PlaySound("moveItem");
			};
			UIManager.Instance.ShowSelectWindow(response, item, item.Item.Count, null, delegate
			{
				DisableBacklight(item);
				if (onCompleted != null)
				{
					onCompleted();
				}
			});
		}
		else
		{
			// Worn state is saved before take-off, which can change the item's state; take-off
			// runs without position updates so the item is not added back to the inventory, and
			// the saved flag becomes the last argument.
			bool isWeard = item.Item.IsWeared;
			if (isWeard)
			{
				EqupmentTakeOff(item, false);
			}
			DisableBacklight(item);
			DropBag.Instance.AddItemFromInventory(item, item.Item.Count, !isWeard);
			AudioManager.Instance.PlaySound("moveItem");
			if (onCompleted != null)
			{
				onCompleted();
			}
		}
	}
	
	public static void EqupmentTakeOff(IconItem iconToTakeOff, bool updatePositions = true, bool playSound = true)
	{
		if (!iconToTakeOff.Item.IsWeared)
		{
			return;
		}
		DisableBacklight(iconToTakeOff);
		System.Action onEndAnimation = null;
		// Quick-select items just change state at once; for other items the state change, and with
		// updatePositions the container add, run in a callback handed to Equpment.RemoveItem. In a
		// shop they join the sale list, otherwise the inventory.
		if (UIManager.Instance.ShopActive)
		{
			if ((iconToTakeOff.Item.WearType & WearTypes.QuickSelect) != WearTypes.QuickSelect)
			{
				onEndAnimation = delegate
				{
					if (updatePositions)
					{
						UIManager.Instance.AddForSale(iconToTakeOff);
					}
					iconToTakeOff.Item.wearState = WearState.AllSaleItems;
				};
			}
			else
			{
				iconToTakeOff.Item.wearState = WearState.AllSaleItems;
			}
		}
		else if ((iconToTakeOff.Item.WearType & WearTypes.QuickSelect) != WearTypes.QuickSelect)
		{
			onEndAnimation = delegate
			{
				if (updatePositions)
				{
					Inventory.Instance.AddItem(iconToTakeOff);
					Inventory.Instance.UpdateIconPosition(iconToTakeOff);
				}
				iconToTakeOff.Item.wearState = WearState.Inventory;
			};
		}
		else
		{
			iconToTakeOff.Item.wearState = WearState.Inventory;
		}
		Equpment.Instance.RemoveItem(iconToTakeOff, onEndAnimation, playSound);
	}
	
	private static void EquipmentDrop(IconItem item)
	{
		DisableBacklight(item);
		Equpment.Instance.DropItem(item);
	}
	
	public static void DisableBacklight(IconItem item)
	{
		if (item == null)
		{
			return;
		}
		// A worn quick-select item is highlighted in the inventory view, inventory items use the
		// shop highlight while a shop is open, and bag and shop-list items use their own
		// containers; other worn items need no call.
		switch (item.Item.wearState)
		{
		case WearState.Player:
			if ((item.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
			{
				Inventory.Instance.ChangeItemBacklight(item, false);
			}
			break;
		case WearState.Inventory:
			if (UIManager.Instance.ShopActive)
			{
				UIManager.Instance.DisableShopBacklight(item);
			}
			else
			{
				Inventory.Instance.ChangeItemBacklight(item, false);
			}
			break;
		case WearState.Bag:
			DropBag.Instance.ChangeItemBacklight(item, false);
			break;
		case WearState.AllBuyItems: case WearState.ItemsForBuy: case WearState.AllSaleItems: case WearState.ItemsForSale:
			UIManager.Instance.DisableShopBacklight(item);
			break;
		}
		// A weapon also clears the highlight on its loaded ammo and on each attachment item under
		// its model prefab; ammo clears the weapon highlight linked to it.
		if (item.Item is WeaponItem)
		{
			WeaponItem weaponItem = item.Item as WeaponItem;
			EventManager.Instance.ItemBacklight(weaponItem.Ammo, false);
			WeaponAttachment[] attachments = ObjectManager.Instance.GetPrefab(weaponItem.ModelPath).GetComponentsInChildren<WeaponAttachment>();
			BaseItem[] attachmentItems = new List<WeaponAttachment>(attachments).ConvertAll((WeaponAttachment x) => x.Item).ToArray();
			foreach (BaseItem attachmentItem in attachmentItems)
			{
				EventManager.Instance.ItemBacklight(attachmentItem, false);
			}
		}
		if (item.Item is AmmoItem)
		{
			EventManager.Instance.HighllightWeaponForAmmo(item.Item as AmmoItem, false);
		}
	}
	
	public static void DropItem(IconItem inItem)
	{
		WearState wearState = inItem.Item.wearState;
		// The unsigned subtraction tests a range in one step: state values 3 through 7 become 0 to
		// 4 and return without dropping, while lower values wrap, e.g. 2 gives 4294967295, and
		// continue.
		if ((uint)((int)wearState - 3) <= 4u)
		{
			return;
		}
		if (inItem.Item.IsWeared)
		{
			EquipmentDrop(inItem);
		}
		else if (inItem.Item.IsStackable && inItem.Item.Count > 1)
		{
			PopUpHowMany.Response response = delegate(IconItem item, int count)
			{
				Inventory.Instance.DropItem(item, count, false);
			};
			UIManager.Instance.ShowSelectWindow(response, inItem, inItem.Item.Count, delegate
			{
				DisableBacklight(inItem);
			}, null);
		}
		else
		{
			DisableBacklight(inItem);
			Inventory.Instance.DropItem(inItem, inItem.Item.Count, false);
		}
	}
	
	public static void MoveForBuy(IconItem curIcon)
	{
		if (curIcon.Item.IsStackable && curIcon.Item.Count > 1)
		{
			PopUpHowMany.Response response = delegate(IconItem item, int count)
			{
				AudioManager.Instance.PlaySound("moveForBuy");
				UIManager.Instance.MoveForBuy(item, count);
			};
			UIManager.Instance.ShowSelectWindow(response, curIcon, curIcon.Item.Count, delegate
			{
				DisableBacklight(curIcon);
			}, null);
		}
		else
		{
			DisableBacklight(curIcon);
			UIManager.Instance.MoveForBuy(curIcon, curIcon.Item.Count);
			AudioManager.Instance.PlaySound("moveForBuy");
		}
	}
	
	public static void MoveForSale(IconItem curIcon)
	{
		if (!UIManager.Instance.CurrentShopNPC.WouldBuyItem(curIcon.Item))
		{
			return;
		}
		// Combined delegates run in the order added: the quick-select update and sound first, then
		// UIManager.MoveForSell; the two trailing callbacks clear the highlight and take the item
		// off.
		if (curIcon.Item.IsStackable && curIcon.Item.Count > 1)
		{
			PopUpHowMany.Response response = delegate(IconItem item, int count)
			{
				Equpment.Instance.UpdateQuickSelect(item, count);
				AudioManager.Instance.PlaySound("moveForSell");
			};
			response += new PopUpHowMany.Response(UIManager.Instance.MoveForSell);
			UIManager.Instance.ShowSelectWindow(response, curIcon, curIcon.Item.Count, delegate
			{
				DisableBacklight(curIcon);
			}, delegate
			{
				EqupmentTakeOff(curIcon, true);
			});
		}
		else
		{
			// The single item leaves its equipment slot before it is listed for sale.
			EqupmentTakeOff(curIcon, true);
			DisableBacklight(curIcon);
			Equpment.Instance.UpdateQuickSelect(curIcon, curIcon.Item.Count);
			UIManager.Instance.MoveForSell(curIcon, curIcon.Item.Count);
			AudioManager.Instance.PlaySound("moveForSell");
		}
	}
	
	public static void RemoveFromBuy(IconItem curIcon)
	{
		if (curIcon.Item.IsStackable && curIcon.Item.Count > 1)
		{
			PopUpHowMany.Response response = delegate(IconItem item, int count)
			{
				UIManager.Instance.RemoveFromBuy(item, count);
				AudioManager.Instance.PlaySound("removeFromBuy");
			};
			UIManager.Instance.ShowSelectWindow(response, curIcon, curIcon.Item.Count, delegate
			{
				DisableBacklight(curIcon);
			}, null);
		}
		else
		{
			DisableBacklight(curIcon);
			UIManager.Instance.RemoveFromBuy(curIcon, curIcon.Item.Count);
			AudioManager.Instance.PlaySound("removeFromBuy");
		}
	}
	
	public static void RemoveFromSale(IconItem curIcon, bool forceAll = false)
	{
		// forceAll skips the prompt and moves the whole stack, as Equip needs; takeAll in BagTake
		// works the same way.
		if (curIcon.Item.IsStackable && curIcon.Item.Count > 1 && !forceAll)
		{
			PopUpHowMany.Response response = delegate(IconItem item, int count)
			{
				UIManager.Instance.RemoveFromSell(item, count);
				AudioManager.Instance.PlaySound("removeFromSell");
			};
			UIManager.Instance.ShowSelectWindow(response, curIcon, curIcon.Item.Count, delegate
			{
				DisableBacklight(curIcon);
			}, null);
		}
		else
		{
			DisableBacklight(curIcon);
			UIManager.Instance.RemoveFromSell(curIcon, curIcon.Item.Count);
			AudioManager.Instance.PlaySound("removeFromSell");
		}
	}
	
	public static void BagTake(IconItem curIcon, bool takeAll = false)
	{
		if (!takeAll && curIcon.Item.IsStackable && curIcon.Item.Count > 1)
		{
			PopUpHowMany.Response response = delegate(IconItem item, int count)
			{
				DropBag.Instance.RemoveItemToInventory(item, count);
				AudioManager.Instance.PlaySound("moveItem");
			};
			UIManager.Instance.ShowSelectWindow(response, curIcon, curIcon.Item.Count, delegate
			{
				DisableBacklight(curIcon);
			}, null);
		}
		else
		{
			DisableBacklight(curIcon);
			DropBag.Instance.RemoveItemToInventory(curIcon, curIcon.Item.Count);
			AudioManager.Instance.PlaySound("moveItem");
		}
	}
	
	private static void UnloadEquipedWeapon(IconItem curIcon)
	{
		DisableBacklight(curIcon);
		WeaponItem weaponItem = curIcon.Item as WeaponItem;
		if (weaponItem.Ammo == null || weaponItem.Ammo.Count == 0)
		{
			return;
		}
		// The sound provider is resolved before unloading. Rounds go to the sale list in a shop,
		// otherwise to the inventory, and then any IUnloadHandler on the player's currently used
		// weapon is notified.
		ItemSoundProvider soundProvider = ObjectManager.Instance.GetPrefab(weaponItem.PickUpPath).GetComponent<ItemSoundProvider>();
		bool hasUnloadSound = soundProvider != null && soundProvider.UnloadSound != null;
		AmmoItem ammoItem = weaponItem.Unload();
		if (UIManager.Instance.ShopActive)
		{
			UIManager.Instance.CreateSellIcon(ammoItem);
		}
		else
		{
			Inventory.Instance.CreateIcon(ammoItem, false);
		}
		if (hasUnloadSound)
		{
			AudioManager.Instance.PlaySound(soundProvider.UnloadSound);
		}
		else
		{
			AudioManager.Instance.PlaySound("unloadWeapon");
		}
		IUnloadHandler unloadHandler = Player.Instance.UsedWeapon.GetComponent<IUnloadHandler>();
		if (unloadHandler != null)
		{
			unloadHandler.OnUnload();
		}
	}
}
