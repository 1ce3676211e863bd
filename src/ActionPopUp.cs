/*
 * Drives an item context popup: given an icon, it configures up to four fixed action buttons from
 * the item's wear state, whether it is a UsedItem, and whether a shop or the drop bag is open,
 * then makes the popup visible. Each button callback passes the current icon to a static
 * ItemActions helper and usually hides the popup afterward. The icon is held in curIcon from the
 * Show call until a button is pressed, so handlers always act on the item most recently shown.
 * Showing and hiding also opens or closes the properties window and reports the new state through
 * EventManager.
 */
using System;
using Localization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class ActionPopUp : MonoBehaviour
{
	/// <summary>
	/// Look of one button; the Show methods pick entries by fixed index, so one index gives the
	/// same label and icon everywhere, e.g. index 7 serves take-off, bag take and remove-from-sale.
	/// </summary>
	[Serializable]
	public class ButtonDescription
	{
		public LocalizedStringBundle name;
		public Sprite icon;
		public SerializableRectTransform rectData;
	}

	[SerializeField]
	private Button close;

	/// <summary>
	/// Read at indices 0, 1, 2, 4, 6, 7, 8 and 9, so the inspector array needs at least ten
	/// entries.
	/// </summary>
	[SerializeField]
	private ButtonDescription[] buttonDescription;

	[SerializeField]
	private ActionButton backpackButton;

	[SerializeField]
	private ActionButton reload;

	[SerializeField]
	private ActionButton shareButton;

	[SerializeField]
	private ActionButton throwButton;

	private CanvasGroup view;

	/// <summary>
	/// Every ActionButton child, gathered once in Awake; ResetButtons clears all of them, and
	/// UpdatePopUpButton addresses the second entry by position, so hierarchy order matters.
	/// </summary>
	private ActionButton[] button;

	/// <summary>
	/// Null until the first Show call; DisableBacklight accepts null, but SetActive(true) reads
	/// curIcon.Item, so it must be set first.
	/// </summary>
	private IconItem curIcon;

	public bool isActive => view.interactable;

	private void Awake()
	{
		view = GetComponent<CanvasGroup>();
		close.onClick.AddListener(Close);
		button = GetComponentsInChildren<ActionButton>();
	}

	private void SetState(bool enable)
	{
		// Passing true also finds inactive objects, so a nested Canvas and GraphicRaycaster are
		// switched in step with the CanvasGroup; either may be absent, hence the checks.
		Canvas nestedCanvas = GetComponentInChildren<Canvas>(true);
		if (nestedCanvas)
		{
			nestedCanvas.enabled = enable;
		}
		GraphicRaycaster nestedRaycaster = GetComponentInChildren<GraphicRaycaster>(true);
		if (nestedRaycaster)
		{
			nestedRaycaster.enabled = enable;
		}
	}

	private void SetActive(bool enable)
	{
		// Hides the popup by alpha and input flags while leaving its GameObject active.
		view.alpha = ((!enable) ? 0 : 1);
		view.blocksRaycasts = enable;
		view.interactable = enable;
		if (enable)
		{
			// Opening shows the current item's properties with no close callback; closing hides
			// that window.
			UIManager.Instance.ShowPropertiesWindow(curIcon.Item, null);
		}
		else
		{
			UIManager.Instance.HidePropertiesWindow();
		}
		EventManager.Instance.SendOnPropertiesPopupStateChanged(enable);
		SetState(enable);
	}

	public void Close()
	{
		ItemActions.DisableBacklight(curIcon);
		AudioManager.Instance.PlaySound("actionPopUp_onCloseClick");
		SetActive(enable: false);
	}

	public void ShowActions(IconItem icon)
	{
		// Clears the previous icon's highlight before curIcon is replaced.
		ItemActions.DisableBacklight(curIcon);
		curIcon = icon;
		// Buttons are cleared first so handlers from a previous item never carry over; each Show
		// method then sets only what applies.
		ResetButtons();
		// Usable items differ in three states: Inventory, Player and AllSaleItems route to
		// variants that offer a use button. States not listed configure no buttons, yet the popup
		// still opens.
		if (icon.Item is UsedItem)
		{
			switch (icon.Item.wearState)
			{
			case WearState.Bag:
				ShowBagActions();
				break;
			case WearState.Inventory:
				ShowInventoryUsableActions();
				break;
			case WearState.Player:
				ShowPlayerUsableActions();
				break;
			case WearState.AllBuyItems:
				ShowMoveForBuy();
				break;
			case WearState.AllSaleItems:
				ShowUsedSaleActions();
				break;
			case WearState.ItemsForBuy:
				ShowRemoveFromBuy();
				break;
			case WearState.ItemsForSale:
				ShowRemoveFromSell();
				break;
			}
		}
		else
		{
			switch (icon.Item.wearState)
			{
			case WearState.Bag:
				ShowBagActions();
				break;
			case WearState.Inventory:
				ShowInventoryActions();
				break;
			case WearState.Player:
				ShowEqupmentActions();
				break;
			case WearState.AllBuyItems:
				ShowMoveForBuy();
				break;
			case WearState.AllSaleItems:
				ShowSaleActions();
				break;
			case WearState.ItemsForBuy:
				ShowRemoveFromBuy();
				break;
			case WearState.ItemsForSale:
				ShowRemoveFromSell();
				break;
			}
		}
		SetActive(enable: true);
	}

	/// <summary>
	/// Fixed set for an equipment frame: take off and use, plus a move to the drop bag while it is
	/// open, or otherwise a drop when no shop is active.
	/// </summary>
	public void ShowEqupmentFrameActions(IconItem icon)
	{
		ItemActions.DisableBacklight(curIcon);
		curIcon = icon;
		ResetButtons();
		backpackButton.SetupButton(buttonDescription[7], EqupmentTakeOff);
		reload.SetupButton(buttonDescription[6], InventoryUseItem);
		if (DropBag.Instance.isActive)
		{
			shareButton.SetupButton(buttonDescription[9], MoveFromInventoryToDropBag);
		}
		else if (!UIManager.Instance.ShopActive)
		{
			throwButton.SetupButton(buttonDescription[2], InventoryDrop);
		}
		SetActive(enable: true);
	}

	private void ResetButtons()
	{
		for (int i = 0; i < button.Length; i++)
		{
			button[i].ResetButton();
		}
	}

	private void ShowBagActions()
	{
		backpackButton.SetupButton(buttonDescription[7], BagTake);
	}

	private bool WeaponLoaded()
	{
		WeaponItem weaponItem = curIcon.Item as WeaponItem;
		return weaponItem != null && weaponItem.Ammo.Count > 0;
	}

	private void BagTake()
	{
		ItemActions.BagTake(curIcon, false);
		SetActive(enable: false);
	}

	private void ShowInventoryActions()
	{
		// All QuickSelect bits must be set; such an item can be worn only while a quick slot is
		// free, and quest items are never dropped or moved to the bag.
		if ((curIcon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
		{
			if (curIcon.Item.wearState == WearState.Inventory)
			{
				if (Equpment.Instance.CanPutOnQuickSelect)
				{
					backpackButton.SetupButton(buttonDescription[0], Wear);
				}
				if (!curIcon.Item.IsQuestItem)
				{
					throwButton.SetupButton(buttonDescription[2], InventoryDrop);
				}
				if (DropBag.Instance.isActive && !curIcon.Item.IsQuestItem)
				{
					shareButton.SetupButton(buttonDescription[9], MoveFromInventoryToDropBag);
				}
			}
			else
			{
				backpackButton.SetupButton(buttonDescription[7], EqupmentTakeOff);
			}
			return;
		}
		// WearType 0 means not wearable, so only the drop choices below apply. A weapon is worn
		// only into a free frame of its own wear type and offers unload only while loaded.
		if (curIcon.Item.WearType != 0 && curIcon.Item.wearState == WearState.Inventory)
		{
			WeaponItem weaponItem = curIcon.Item as WeaponItem;
			if (weaponItem != null)
			{
				if (Equpment.Instance.GetFreeFrame(weaponItem.WearType, WearTypes.None) != null)
				{
					backpackButton.SetupButton(buttonDescription[0], Wear);
				}
				if (weaponItem.Ammo.Count > 0)
				{
					reload.SetupButton(buttonDescription[1], InventoryUnloadWeapon);
				}
			}
			else if (Equpment.Instance.CanPutOn(curIcon.Item.WearType))
			{
				backpackButton.SetupButton(buttonDescription[0], Wear);
			}
			// An open drop bag replaces dropping: a non-quest item gets the bag move instead of
			// the throw.
			if (DropBag.Instance.isActive)
			{
				if (!curIcon.Item.IsQuestItem)
				{
					shareButton.SetupButton(buttonDescription[9], MoveFromInventoryToDropBag);
				}
			}
			else if (!curIcon.Item.IsQuestItem)
			{
				throwButton.SetupButton(buttonDescription[2], InventoryDrop);
			}
		}
		else if (DropBag.Instance.isActive)
		{
			if (!curIcon.Item.IsQuestItem)
			{
				shareButton.SetupButton(buttonDescription[9], MoveFromInventoryToDropBag);
			}
		}
		else if (!curIcon.Item.IsQuestItem)
		{
			throwButton.SetupButton(buttonDescription[2], InventoryDrop);
		}
	}

	private void Wear()
	{
		ItemActions.Equip(curIcon);
		SetActive(enable: false);
	}

	private void InventoryUnloadWeapon()
	{
		ItemActions.UnloadWeapon(curIcon, null);
		ItemActions.DisableBacklight(curIcon);
		SetActive(enable: false);
	}

	private void MoveFromInventoryToDropBag()
	{
		ItemActions.MoveFromInventoryToDropBag(curIcon);
		SetActive(enable: false);
	}

	private void InventoryDrop()
	{
		ItemActions.DropItem(curIcon);
		SetActive(enable: false);
	}

	private void ShowEqupmentActions()
	{
		backpackButton.SetupButton(buttonDescription[7], EqupmentTakeOff);
		if (!UIManager.Instance.ShopActive && !DropBag.Instance.isActive && !curIcon.Item.IsQuestItem)
		{
			throwButton.SetupButton(buttonDescription[2], EqupmentDrop);
		}
		if (WeaponLoaded())
		{
			reload.SetupButton(buttonDescription[1], EqupmentUnloadWeapon);
		}
	}

	/// <summary>
	/// UpdatePopUpButton runs before SetActive(false), since it returns once isActive is false.
	/// </summary>
	private void EqupmentTakeOff()
	{
		ItemActions.EqupmentTakeOff(curIcon, true);
		UpdatePopUpButton();
		SetActive(enable: false);
	}

	private void UpdatePopUpButton()
	{
		if (!isActive || curIcon.Item.WearType == 0)
		{
			return;
		}
		WeaponItem weaponItem = curIcon.Item as WeaponItem;
		if (weaponItem != null && Equpment.Instance.GetFreeFrame(weaponItem.WearType, WearTypes.None) != null)
		{
			button[1].SetupButton(buttonDescription[0], Wear);
		}
	}

	private void EqupmentDrop()
	{
		ItemActions.DropItem(curIcon);
		SetActive(enable: false);
	}

	private void EqupmentUnloadWeapon()
	{
		ItemActions.UnloadWeapon(curIcon, null);
		SetActive(enable: false);
	}

	private void ShowInventoryUsableActions()
	{
		// Same quick-select rules as ShowInventoryActions, plus a use button for non-quest items.
		if ((curIcon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
		{
			if (curIcon.Item.wearState == WearState.Inventory)
			{
				if (Equpment.Instance.CanPutOnQuickSelect && !curIcon.Item.IsQuestItem)
				{
					backpackButton.SetupButton(buttonDescription[0], Wear);
				}
				if (!curIcon.Item.IsQuestItem)
				{
					reload.SetupButton(buttonDescription[6], InventoryUseItem);
				}
				if (DropBag.Instance.isActive)
				{
					if (!curIcon.Item.IsQuestItem)
					{
						shareButton.SetupButton(buttonDescription[9], MoveFromInventoryToDropBag);
					}
				}
				else if (!curIcon.Item.IsQuestItem)
				{
					throwButton.SetupButton(buttonDescription[2], InventoryDrop);
				}
			}
			else
			{
				if (!curIcon.Item.IsQuestItem)
				{
					reload.SetupButton(buttonDescription[6], InventoryUseItem);
				}
				if (DropBag.Instance.isActive)
				{
					shareButton.SetupButton(buttonDescription[9], MoveFromInventoryToDropBag);
				}
				else if (!curIcon.Item.IsQuestItem)
				{
					throwButton.SetupButton(buttonDescription[2], InventoryDrop);
				}
			}
			return;
		}
		if (!curIcon.Item.IsQuestItem)
		{
			reload.SetupButton(buttonDescription[4], InventoryUseItem);
		}
		backpackButton.SetupButton(buttonDescription[7], EqupmentTakeOff);
	}

	/// <summary>
	/// The popup stays open so a stack can be used repeatedly; it hides only when the count reaches
	/// zero.
	/// </summary>
	private void InventoryUseItem()
	{
		ItemActions.UseItem(curIcon);
		if (curIcon.Item.Count == 0)
		{
			SetActive(enable: false);
		}
	}

	private void ShowPlayerUsableActions()
	{
		reload.SetupButton(buttonDescription[6], InventoryUseItem);
		backpackButton.SetupButton(buttonDescription[7], EqupmentTakeOff);
	}

	private void ShowMoveForBuy()
	{
		backpackButton.SetupButton(buttonDescription[8], MoveForBuy);
	}

	private void MoveForBuy()
	{
		ItemActions.MoveForBuy(curIcon);
		SetActive(enable: false);
	}

	private void ShowSaleActions()
	{
		// Selling is offered only for non-quest items the current shop NPC would buy.
		if (!curIcon.Item.IsQuestItem && UIManager.Instance.CurrentShopNPC.WouldBuyItem(curIcon.Item))
		{
			shareButton.SetupButton(buttonDescription[8], MoveForSale);
		}
		// Any hand or additional-weapon bit marks a weapon-style item, worn via a free frame and
		// possibly unloadable; other items use CanPutOn.
		if ((curIcon.Item.WearType & (WearTypes.LeftHand | WearTypes.RightHand | WearTypes.AdditionalWeapon)) != 0)
		{
			if (Equpment.Instance.GetFreeFrame(curIcon.Item.WearType, WearTypes.None) != null)
			{
				backpackButton.SetupButton(buttonDescription[0], Wear);
			}
			WeaponItem weaponItem = curIcon.Item as WeaponItem;
			if (weaponItem != null && weaponItem.Ammo.Count > 0)
			{
				reload.SetupButton(buttonDescription[1], UnloadSaleWeapon);
			}
		}
		else if (Equpment.Instance.CanPutOn(curIcon.Item.WearType))
		{
			backpackButton.SetupButton(buttonDescription[0], Wear);
		}
	}

	private void ShowUsedSaleActions()
	{
		if ((curIcon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect && curIcon.Item.wearState == WearState.AllSaleItems && Equpment.Instance.CanPutOnQuickSelect)
		{
			backpackButton.SetupButton(buttonDescription[0], Wear);
		}
		if (!curIcon.Item.IsQuestItem && UIManager.Instance.CurrentShopNPC.WouldBuyItem(curIcon.Item))
		{
			shareButton.SetupButton(buttonDescription[8], MoveForSale);
		}
		reload.SetupButton(buttonDescription[6], InventoryUseItem);
	}

	private void MoveForSale()
	{
		ItemActions.MoveForSale(curIcon);
		SetActive(enable: false);
	}

	/// <summary>
	/// Goes through Close, so the backlight is cleared and the close sound plays after unloading.
	/// </summary>
	private void UnloadSaleWeapon()
	{
		ItemActions.UnloadWeapon(curIcon, null);
		Close();
	}

	private void ShowRemoveFromBuy()
	{
		backpackButton.SetupButton(buttonDescription[9], RemoveFromBuy);
	}

	private void RemoveFromBuy()
	{
		ItemActions.RemoveFromBuy(curIcon);
		SetActive(enable: false);
	}

	private void ShowRemoveFromSell()
	{
		backpackButton.SetupButton(buttonDescription[7], RemoveFromSell);
	}

	private void RemoveFromSell()
	{
		ItemActions.RemoveFromSale(curIcon);
		SetActive(enable: false);
	}

	private void ShowItemProperties()
	{
		if (curIcon.Item.wearState != WearState.Player)
		{
			UIManager.Instance.ShowPropertiesWindow(curIcon.Item, delegate
			{
				ItemActions.DisableBacklight(curIcon);
			});
		}
		else
		{
			ItemActions.DisableBacklight(curIcon);
			UIManager.Instance.ShowPropertiesWindow(curIcon.Item, null);
		}
		AudioManager.Instance.PlaySound("onShowItemProperties");
	}
}
