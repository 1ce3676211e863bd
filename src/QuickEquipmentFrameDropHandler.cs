/*
 * Lets the item in a quick-select equipment frame be dragged out, and accepts drops onto that
 * frame. During a drag the handle moves under DragCanvas and follows the pointer, with its raycast
 * target off so the pointer ray hits what lies beneath. When the drag ends it snaps back and
 * passes the frame's icon to any IDropHandler under the pointer. Incoming drops are filtered by
 * IsAllowed and forwarded to the nearest IDropHandler above this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuickEquipmentFrameDropHandler : MonoBehaviour, IDropHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    Image image;

    Transform originalTransform;

    Vector3 originalPosition;

    /// <summary>
    /// always empty, just to make Inventory.Drop to work
    /// </summary>
    private static List<IconItem> draggingItems = new List<IconItem>();

    private EqupmentFrameQuickSelect frame;
    
    public bool IsDragging
    {
        get { return frame.IconItem != null && draggingItems.Contains(frame.IconItem); }
    }

    void Awake()
    {
        image = GetComponent<Image>();
        frame = GetComponentInParent<EqupmentFrameQuickSelect>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        originalPosition = transform.localPosition;
        originalTransform = transform.parent;
        image.raycastTarget = false;
        transform.SetParent(DragCanvas.Instance.transform);
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.SetParent(originalTransform);
        transform.localPosition = originalPosition;
        image.raycastTarget = true;

        if (frame.IconItem == null)
        {
            return;
        }

        GameObject target = eventData.pointerCurrentRaycast.gameObject;
        IDropHandler handler = target != null ? target.GetComponent<IDropHandler>() : null;
        if (handler != null)
        {
            handler.OnItemDrop(frame.IconItem, true);
        }
    }

    void IDropHandler.OnItemDrop(IconItem item, bool fromFast)
    {
        if (!((IDropHandler) this).IsAllowed(item, fromFast))
        {
            return;
        }

        // The search starts at the parent because starting here would find this component itself
        // and recurse.
        IDropHandler handler =  transform.parent.GetComponentInParent<IDropHandler>();
        if (handler != null)
        {
            handler.OnItemDrop(item, fromFast);
        }
    }

    /// <summary>
    /// Refuses quest items, items the player does not own and items without the QuickSelect flag.
    /// </summary>
    bool IDropHandler.IsAllowed(IconItem item, bool fromFastSlot)
    {
        return !item.Item.IsQuestItem && item.Item.IsOwnedByPlayer && ((item.Item.WearType & WearTypes.QuickSelect) != 0);
    }
}
