/*
 * Turns an inventory icon into something the player can drag and also a target that other icons
 * can be dropped on. A press records the time. If the drag then begins within the delay, the icon
 * itself is lifted onto the drag canvas. Otherwise every drag event is passed to the nearest
 * ancestor handler. While lifted, the icon is tinted by whether the handler under the pointer
 * allows it. On release it goes back to its old parent and position, then hands itself to that
 * handler's OnItemDrop. A static list shared by all icons tracks which ones are being dragged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class IconItem : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IDropHandler, IPointerUpHandler, IPointerDownHandler
{
    /// <summary>
    /// Both events start with an empty delegate, so Invoke needs no null check even with no
    /// subscribers.
    /// </summary>
    public static event Action OnStartDrag = delegate { };
    public static event Action OnStopDrag = delegate { };

    /// <summary>
    /// Saved in OnBeginDrag and put back in EndDrag, so the icon returns to its slot before any
    /// drop handler runs.
    /// </summary>
    private Transform parent = null;
    private Vector3 originalPosition = Vector3.zero;

    [SerializeField] private Text count = null;

    private Color originalColor;
    private Image m_image = null;
    private CanvasGroup group;
    public BaseItem Item { get; private set; }

    [HideInInspector] public ItemSize position = ItemSize.Zero;

    /// <summary>
    /// dragged is set by any drag after a press and stops the release from counting as a click;
    /// moved is true only when that drag began within dragDelay of the press.
    /// </summary>
    private bool dragged = false;
    private bool moved = false;
    private float clickTime = 0f;
    /// <summary>
    /// Example: a press at 10.0 s and a drag at 10.2 s gives 10.25 &gt;= 10.2, so the icon is
    /// lifted; a drag at 10.3 s is forwarded to the parent instead.
    /// </summary>
    private static readonly float dragDelay = 0.25f;

    private static List<IconItem> draggingItems = new List<IconItem>();

    /// <summary>
    /// Kept so the first forwarded OnDrag can replay the begin-drag to the ancestor handler once,
    /// then cleared.
    /// </summary>
    private PointerEventData beginDragEventData = null;

    public string Count
    {
        get
        {
            return count.text;
        }
    }

    public Image Image
    {
        get
        {
            if (m_image != null)
            {
                return m_image;
            }
            m_image = GetComponent<Image>();
            return m_image;
        }
        private set
        {
            m_image = value;
        }
    }

    public bool IsDragging
    {
        get
        {
            return draggingItems.Contains(this);
        }
    }

    public static int DraggingItemsCount
    {
        get
        {
            // Unity's overloaded == treats destroyed icons as null, so their leftover entries are
            // pruned before counting.
            draggingItems.RemoveAll(x => x == null);
            return draggingItems.Count;
        }
    }

    public static IconItem GetDraggingItem(int index)
    {
        draggingItems.RemoveAll(x => x == null);
        // index must be below the count after pruning, or List throws ArgumentOutOfRangeException.
        return draggingItems[index];
    }

    private void Awake()
    {
        EventManager.Instance.OnRefreshIconsHighlight += RefreshIconHighlight;
    }

    protected virtual void Start()
    {
        m_image = GetComponent<Image>();
        // The CanvasGroup is created here and used by OnBeginDrag and EndDrag, so they rely on
        // Start having run.
        group = gameObject.AddComponent<CanvasGroup>();
        EventManager.Instance.OnCloseShop += OnCloseShop;
    }

    private void OnDestroy()
    {
        EventManager.Instance.OnCloseShop -= OnCloseShop;
        EventManager.Instance.OnRefreshIconsHighlight -= RefreshIconHighlight;
    }

    private void RefreshIconHighlight(NPC npc)
    {
        // Only player-owned items get the "would this NPC buy it" tint.
        if (Item == null || !Item.IsOwnedByPlayer)
        {
            return;
        }
        SetItemColor(npc.WouldBuyItem(Item));
    }

    private void OnCloseShop()
    {
        SetItemColor(true);
    }

    private void SendUsedItem()
    {
        EventManager.Instance.UseItem(this);
    }

    /// <summary>
    /// Assigning the callbacks with = replaces any earlier ones; stackable items push later count
    /// changes to the label, and the label is set right away.
    /// </summary>
    public void Initialize(BaseItem item)
    {
        Item = item;
        if (item.IsStackable)
        {
            item.OnUpdateCount = UpdateTextLabel;
            UpdateTextLabel(item.Count);
        }
        UsedItem used = item as UsedItem;
        if (used != null)
        {
            used.OnUseItem = UseUsedItem;
        }
    }

    private void UseUsedItem()
    {
        SendUsedItem();
        // The use event goes out first, then the icon is destroyed once the last unit is used.
        if (Item.Count == 0)
        {
            Destroy(gameObject);
        }
    }

    private void UpdateTextLabel(int itemCount)
    {
        if (itemCount > 0)
        {
            if (count != null)
            {
                // A single item shows no number: a count of 1 gives an empty label, 5 gives "5",
                // and 0 or below also gives an empty label.
                count.text = itemCount == 1 ? string.Empty : itemCount.ToString();
            }
        }
        else
        {
            if (count != null)
            {
                count.text = string.Empty;
            }
        }
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        // A slow drag does not lift the icon. The search starts at transform.parent, so the icon
        // never finds its own handlers.
        if (!moved)
        {
            if (beginDragEventData != null)
            {
                IBeginDragHandler beginDragHandler = transform.parent.GetComponentInParent<IBeginDragHandler>();
                if (beginDragHandler != null)
                {
                    beginDragHandler.OnBeginDrag(beginDragEventData);
                }
                beginDragEventData = null;
            }
            IDragHandler dragHandler = transform.parent.GetComponentInParent<IDragHandler>();
            if (dragHandler != null)
            {
                dragHandler.OnDrag(eventData);
            }
            return;
        }
        if (!IsDragging)
        {
            return;
        }
        // Raycasts were turned off in OnBeginDrag, so the hit under the pointer is whatever lies
        // beneath the icon.
        transform.position = eventData.position;
        IDropHandler currentHandler = GetCurrentHandler(eventData);
        if (currentHandler != null)
        {
            m_image.color = currentHandler.IsAllowed(this, false) ? UIManager.Instance.Colors.AllowedItemColor : UIManager.Instance.Colors.UnallowedItemColor;
        }
        else
        {
            // Gray means there is no drop handler under the pointer.
            m_image.color = Color.gray;
        }
    }

    private void SetItemColor(bool color)
    {
        if (m_image == null)
        {
            m_image = GetComponent<Image>();
        }
        m_image.color = color ? Color.white : UIManager.Instance.Colors.UnallowedItemColor;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragged = true;
        beginDragEventData = eventData;
        // This is the only place moved can become true, deciding between lifting the icon and
        // forwarding the drag.
        if (clickTime + dragDelay >= Time.realtimeSinceStartup)
        {
            moved = true;
        }
        if (IsDragging || !moved)
        {
            return;
        }
        if (!draggingItems.Contains(this))
        {
            draggingItems.Add(this);
        }
        // The colour is saved because OnDrag tints the image on every move.
        originalColor = m_image.color;
        OnStartDrag.Invoke();
        UIManager.Instance.CloseActionsPopup();
        UIManager.Instance.SetItemBacklight(this);
        group.blocksRaycasts = false;
        group.interactable = false;
        parent = transform.parent;
        originalPosition = transform.localPosition;
        // Moving the icon to the drag canvas takes it out of its slot's layout.
        transform.SetParent(DragCanvas.Instance.transform);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        EndDrag(eventData);
    }

    /// <summary>
    /// This can run from both OnEndDrag and OnPointerUp. The first call removes the icon from
    /// draggingItems, so a second call stops at the IsDragging check.
    /// </summary>
    public void EndDrag(PointerEventData eventData)
    {
        if (!moved)
        {
            IEndDragHandler endDragHandler = transform.parent.GetComponentInParent<IEndDragHandler>();
            if (endDragHandler != null)
            {
                endDragHandler.OnEndDrag(eventData);
            }
        }
        if (!IsDragging)
        {
            return;
        }
        m_image.color = originalColor;
        draggingItems.Remove(this);
        OnStopDrag.Invoke();
        UIManager.Instance.CloseActionsPopup();
        ItemActions.DisableBacklight(this);
        transform.SetParent(parent);
        transform.localPosition = originalPosition;
        group.blocksRaycasts = true;
        group.interactable = true;
        // The target is the one under the pointer at release, and it gets the icon after the icon
        // has been restored.
        IDropHandler currentHandler = GetCurrentHandler(eventData);
        if (currentHandler != null)
        {
            currentHandler.OnItemDrop(this, false);
        }
    }

    private IDropHandler GetCurrentHandler(PointerEventData eventData)
    {
        GameObject pointer = eventData.pointerCurrentRaycast.gameObject;
        if (pointer == null)
        {
            return null;
        }
        return pointer.GetComponent<IDropHandler>();
    }

    /// <summary>
    /// Tries, in order: reload, unload, fitting an attachment, stacking, then swapping equipment. A
    /// false result makes OnItemDrop pass the drop up to the parent handler.
    /// </summary>
    private bool Drop(IconItem item, bool fromFast)
    {
        if (!((IDropHandler)this).IsAllowed(item, fromFast))
        {
            return false;
        }
        // A weapon icon that receives a non-arrow ammo icon not for sale; ReloadWeapon's own
        // result decides success.
        if (Item is WeaponItem && (Item as WeaponItem).Caliber != CALIBER.Arrows && item.Item is AmmoItem && item.Item.wearState != WearState.ItemsForSale && ItemActions.ReloadWeapon(this, item))
        {
            return true;
        }
        // The reverse case: a weapon is dragged onto ammo, and unloading goes into this icon.
        if (item.Item is WeaponItem && (item.Item as WeaponItem).Caliber != CALIBER.Arrows && Item is AmmoItem && item.Item.wearState != WearState.ItemsForSale && ItemActions.UnloadWeapon(item, Item))
        {
            return true;
        }
        // Searches the weapon prefab's attachments, inactive ones too, for one whose pickup path
        // and hash match the dropped item. A match attaches the item, destroys the dropped icon
        // and plays the attach sound if the prefab has one.
        if (item.Item is SpecialItem || item.Item is GarbageItem)
        {
            if (Item is WeaponItem)
            {
                WeaponItem weapon = Item as WeaponItem;
                GameObject weaponPrefab = ObjectManager.Instance.GetPrefab(weapon.ModelPath);
                if (weaponPrefab == null)
                {
                    return false;
                }
                WeaponAttachment[] attachments = weaponPrefab.GetComponentsInChildren<WeaponAttachment>(true);
                foreach (WeaponAttachment attachment in attachments)
                {
                    if (Item.Attachments.CanBeAttached(item.Item) && attachment.Item.PickupPathHash == item.Item.PickupPathHash && attachment.Item.PickUpPath == item.Item.PickUpPath)
                    {
                        Item.Attachments.Attach(item.Item);
                        attachment.UpdateState();
                        ItemActions.DestroyItem(item);
                        AttachmentSounds attachmentSounds = ObjectManager.Instance.GetPrefab(item.Item.PickUpPath).GetComponent<AttachmentSounds>();
                        if (attachmentSounds && attachmentSounds.Attach != null)
                        {
                            AudioManager.Instance.PlaySound(attachmentSounds.Attach);
                        }
                        return true;
                    }
                }
                return false;
            }
        }
        // To stack or swap, this item must be worn outside the quick slots, the dragged item must
        // not be worn, and their wear types must be compatible.
        if (Item.IsQuickSlotWeared || item.Item.IsQuickSlotWeared || !Item.IsWeared || item.Item.IsWeared || !BaseItem.IsCompatibleWearTypes(item.Item.WearType, Item.WearType))
        {
            return false;
        }
        if (item.Item.IsStackable && item.Item.PrefabName == Item.PrefabName)
        {
            ItemActions.BagTake(item, true);
            return true;
        }
        // Both items are taken off and the dragged one is equipped. This item is worn again if its
        // slot is still free; otherwise it is placed by its wearState. Any other state returns
        // false, so the drop then goes up to the parent.
        ItemActions.EqupmentTakeOff(this, false, true);
        ItemActions.EqupmentTakeOff(item, false, true);
        ItemActions.Equip(item, WearTypes.None);
        if (Equpment.Instance.CanPutOn(Item.WearType))
        {
            ItemActions.Equip(this, WearTypes.None);
        }
        else
        {
            switch (Item.wearState)
            {
                case WearState.Inventory:
                    Inventory.Instance.AddItem(this);
                    Inventory.Instance.UpdateIconPosition(this);
                    break;
                case WearState.Generator:
                case WearState.ItemsForSale:
                    UIManager.Instance.UpdateSellItemPosition(this);
                    break;
                default:
                    return false;
            }
        }
        return true;
    }

    public void OnItemDrop(IconItem item, bool fromFast)
    {
        if (Drop(item, fromFast))
        {
            return;
        }
        // The search starts at the parent, so an unhandled drop bubbles up to the nearest ancestor
        // handler.
        IDropHandler dropHandler = transform.parent.GetComponentInParent<IDropHandler>();
        if (dropHandler != null)
        {
            dropHandler.OnItemDrop(item, fromFast);
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (IsDragging)
        {
            EndDrag(eventData);
            return;
        }
        // A press-and-release with no drag in between counts as a click.
        if (!dragged)
        {
            UIManager.Instance.OnItemClick(this);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        dragged = false;
        moved = false;
        clickTime = Time.realtimeSinceStartup;
    }

    private static bool CanReload(BaseItem item, BaseItem other)
    {
        // Reload needs a non-arrow weapon, ammo not for sale with the same pickup hash as the
        // loaded ammo, and Ammo.Count different from AmmoCount.
        return item is WeaponItem && (item as WeaponItem).Caliber != CALIBER.Arrows && other is AmmoItem && other.wearState != WearState.ItemsForSale && other.PickupPathHash == (item as WeaponItem).Ammo.PickupPathHash && !((item as WeaponItem).Ammo.Count == (item as WeaponItem).AmmoCount);
    }

    private static bool CanUnload(BaseItem item, BaseItem other)
    {
        // Unload needs a non-arrow weapon whose loaded ammo is not null, has a nonzero count, and
        // matches the other ammo's pickup hash.
        return item is WeaponItem && (item as WeaponItem).Caliber != CALIBER.Arrows && other is AmmoItem && other.wearState != WearState.ItemsForSale && (item as WeaponItem).Ammo != null && other.PickupPathHash == (item as WeaponItem).Ammo.PickupPathHash && (item as WeaponItem).Ammo.Count != 0;
    }

    /// <summary>
    /// Both items must be usable under ownership rules. After that, only reload, unload, or a
    /// SpecialItem that matches an attachment on the weapon prefab and can be attached are allowed.
    /// </summary>
    bool IDropHandler.IsAllowed(IconItem item, bool fromFastSlot)
    {
        if (!item.Item.IsUsableDueToOwnership || !Item.IsUsableDueToOwnership)
        {
            return false;
        }
        if (CanReload(Item, item.Item) || CanUnload(item.Item, Item))
        {
            return true;
        }
        if (item.Item is SpecialItem && Item is WeaponItem)
        {
            WeaponItem weapon = Item as WeaponItem;
            GameObject weaponPrefab = ObjectManager.Instance.GetPrefab(weapon.ModelPath);
            if (weaponPrefab == null)
            {
                return false;
            }
            WeaponAttachment[] attachments = weaponPrefab.GetComponentsInChildren<WeaponAttachment>(true);
            foreach (WeaponAttachment attachment in attachments)
            {
                if (attachment.Item.Equals(item.Item))
                {
                    if (Item.Attachments.CanBeAttached(item.Item))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
