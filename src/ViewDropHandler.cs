/*
 * Drop target that throws away items dragged onto it. Only player-owned, non-quest items are
 * accepted, and they are dropped through ItemActions.DropItem.
 */
using UnityEngine;
using UnityEngine.UI;


public class ViewDropHandler : MonoBehaviour, IDropHandler
{
	bool IDropHandler.IsAllowed(IconItem item, bool fromFastSlot)
	{
		return item.Item.IsOwnedByPlayer && !item.Item.IsQuestItem;
	}

	void IDropHandler.OnItemDrop(IconItem item, bool fromFast)
	{
		if (item.Item.IsOwnedByPlayer && !item.Item.IsQuestItem)
		{
			ItemActions.DropItem(item);
		}
	}
}
