/*
 * Drop target for an equipment frame. While items are dragged, it tints its image green if any of
 * them could be worn here and restores the stored colour otherwise. A drop runs a chain of checks
 * and may first take an item off or out of the sale list before equipping through ItemActions.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotDropHandler : MonoBehaviour, IDropHandler
{
	private Image image;

	private EqupmentFrame frame;

	private Color imageColor;

	private void Start()
	{
		image = GetComponent<Image>();
		if (image == null)
		{
			// If this object has no Image of its own, the parent's Image is tinted, and a fully
			// transparent Image is added to this object.
			image = GetComponentInParent<Image>();
			gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);
		}

		imageColor = image.color;
		frame = GetComponent<EqupmentFrame>();
		IconItem.OnStartDrag += UpdateBack;
		IconItem.OnStopDrag += ResetBack;
	}

	private void OnDestroy()
	{
		IconItem.OnStartDrag -= UpdateBack;
		IconItem.OnStopDrag -= ResetBack;
	}

	protected virtual bool CanWear(IconItem item)
	{
		return frame.enabled && ((frame.WearType & item.Item.WearType) != 0 || (item.Item is UsedItem && frame is EqupmentFrameQuickSelect));
	}

	private void UpdateBack()
	{
		var prevColor = imageColor;
		var allow = Color.green;
		var res = false;
		for (int i = 0; i < IconItem.DraggingItemsCount; i++)
		{
			var item = IconItem.GetDraggingItem(i);
			// An item qualifies when it is not worn, is usable by ownership and can be worn here.
			// One qualifying item is enough.
			res = res || !item.Item.IsWeared && item.Item.IsUsableDueToOwnership && CanWear(item);
			if (res)
			{
				break;
			}
		}
		image.color = res ? allow : prevColor;
	}

	private void ResetBack()
	{
		UpdateBack();
	}
	void IDropHandler.OnItemDrop(IconItem item, bool fromFast)
	{
		if (!item.Item.IsUsableDueToOwnership)
		{
			return;
		}


		var isQuickItem = (item.Item.WearType & WearTypes.QuickSelect) != 0;
		if (item.Item.wearState == WearState.ItemsForSale)
		{
			ItemActions.RemoveFromSale(item, true);
		}
		else if (item.Item.wearState == WearState.Bag && isQuickItem && Singleton<Equpment>.Instance.HasSimilarQuickItemEquiped(item))
		{
			ItemActions.BagTake(item, true);
			return;
		}
		var isQuickFrame = frame is EqupmentFrameQuickSelect;
		if ((frame.WearType & item.Item.WearType) == 0 && !(isQuickFrame && isQuickItem))
		{
			return;
		}

		// When the equipment has no room and this is a quick-select frame, the frame's current
		// item is taken off to make room, unless the dragged item is already worn.
		if (!Singleton<Equpment>.Instance.CanPutOn(item.Item.WearType) && isQuickFrame)
		{
			if (item.Item.IsWeared)
			{
				return;
			}
			var quickItem = (frame as EqupmentFrameQuickSelect).IconItem;
			if (quickItem != null)
			{
				ItemActions.EqupmentTakeOff(quickItem, true, true);
			}
		}

		if (!Singleton<Equpment>.Instance.CanPutOn(item.Item.WearType))
		{
			return;
		}

		var state = item.Item.wearState;
		if (state == WearState.Inventory || state == WearState.Bag || state == WearState.AllSaleItems || state == WearState.ItemsForSale)
		{
			ItemActions.Equip(item, frame.WearType);
		}
	}

	bool IDropHandler.IsAllowed(IconItem item, bool fromFastSlot)
	{
		return item.Item.IsUsableDueToOwnership && Singleton<Equpment>.Instance.CanPutOn(item.Item.WearType) && !item.Item.IsWeared;
	}
}
