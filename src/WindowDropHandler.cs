/*
 * Drop target for an item window whose kind is set by state. IsAllowed decides which moves are
 * legal from the pair of target window and the item's current state. Move re-checks that and makes
 * the matching ItemActions call, so both switches must stay in step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WindowDropHandler : MonoBehaviour, IDropHandler
{
	[SerializeField]
	private WearState state;

	public void OnItemDrop(IconItem item, bool fromFast)
	{
		Move(item, fromFast);
	}

	bool IDropHandler.IsAllowed(IconItem item, bool fromFast)
	{
		var itemState = item.Item.wearState;
		switch (state)
		{
			case WearState.Bag:
				return (itemState == WearState.Player || itemState == WearState.Inventory) && !item.Item.IsQuestItem;
			case WearState.Inventory:
				{
					if (itemState == WearState.Player || itemState == WearState.Inventory)
					{
						// From the player or the inventory, only drags from a fast slot or items
						// that are not UsedItem are accepted.
						return fromFast ? true : !(item.Item is UsedItem);
					}
					if (itemState == WearState.Bag)
					{
						return true;
					}
					return false;
				}
			case WearState.AllBuyItems:
				return itemState == WearState.ItemsForBuy;
			case WearState.ItemsForBuy:
				return itemState == WearState.AllBuyItems;
			case WearState.AllSaleItems:
				if (itemState == WearState.Player || itemState == WearState.AllSaleItems || itemState == WearState.ItemsForSale)
				{
					return true;
				}
				return false;
			case WearState.ItemsForSale:
				// An item offered for sale must also be one the current shop NPC would buy.
				return (itemState == WearState.Player || itemState == WearState.AllSaleItems) && !item.Item.IsQuestItem && Singleton<UIManager>.Instance.CurrentShopNPC.WouldBuyItem(item.Item);
		}

		return false;
	}

	private void Move(IconItem item, bool fromFast)
	{
		if (!((IDropHandler) this).IsAllowed(item, fromFast))
		{
			return;
		}
		var itemState = item.Item.wearState;
		switch (state)
		{
			case WearState.Bag:
				if (itemState == WearState.Inventory || itemState == WearState.Player)
				{
					// Taking the item off and recalculating weight wait until the move to the bag
					// has finished.
					ItemActions.MoveFromInventoryToDropBag(item, () =>
					{
						ItemActions.EqupmentTakeOff(item);
						Inventory.Instance.RecalculateWeight();
					});
				}
				break;
			case WearState.Inventory:
				// An item already in the inventory passes IsAllowed but needs no action here.
				switch (itemState)
				{
					case WearState.Player:
						ItemActions.EqupmentTakeOff(item);
						break;
					case WearState.Bag:
						ItemActions.BagTake(item);
						break;
				}
				break;
			case WearState.AllBuyItems:
				if (itemState == WearState.ItemsForBuy)
				{
					ItemActions.RemoveFromBuy(item);
				}
				break;
			case WearState.ItemsForBuy:
				if (itemState == WearState.AllBuyItems)
				{
					ItemActions.MoveForBuy(item);
				}
				break;
			case WearState.AllSaleItems:
				// Items from the player or already in this window go through a take-off, and items
				// from the sale list are removed from sale.
				switch (itemState)
				{
					case WearState.Player:
					case WearState.AllSaleItems:
						ItemActions.EqupmentTakeOff(item);
						break;
					case WearState.ItemsForSale:
						ItemActions.RemoveFromSale(item);
						break;
				}
				break;
			case WearState.ItemsForSale:
				switch (itemState)
				{
					case WearState.Player:
						ItemActions.MoveForSale(item);
						break;
					case WearState.AllSaleItems:
						ItemActions.MoveForSale(item);
						break;
				}
				break;
		}
	}
}
