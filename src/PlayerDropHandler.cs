/*
 * Drop target that accepts only player-owned UsedItem items and uses a dropped item through
 * ItemActions.UseItem.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerDropHandler : MonoBehaviour, IDropHandler
{
	bool IDropHandler.IsAllowed(IconItem item, bool fromFastSlot)
	{
		return item.Item is UsedItem && item.Item.IsOwnedByPlayer;
	}

	void IDropHandler.OnItemDrop(IconItem item, bool fromFast)
	{
		if (item.Item.IsOwnedByPlayer)
		{
			ItemActions.UseItem(item);
		}
	}
}
