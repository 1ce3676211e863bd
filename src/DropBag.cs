/*
 * Shows the contents of an opened Box or an NPC's loot in a cell holder and moves items between it
 * and the player's Inventory. Open copies the box's items into the holder and empties the box.
 * SetActive(false) puts the remaining items back into the box, destroys the icons, closes the box
 * and unlocks input. The weight label is refreshed through a callback wired in Awake. While
 * enabled, the bag listens to EventManager events and to workbench open and close to show the
 * craft and disassemble buttons, which act only when the open box is a Workbench.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Localization;

[RequireComponent(typeof(CanvasGroup))]
public sealed class DropBag : Singleton<DropBag>
{
    [SerializeField] private Image photo;
    [SerializeField] private Text weight;
    [SerializeField] private Button takeAll;
    [SerializeField] private Button craftButton;
    [SerializeField] private Button disasembleButton;
    [SerializeField] private ScrollRect m_scrollRect;
    [SerializeField] private CellHolder cellHolder;
    [SerializeField] private Text nameText;
    [SerializeField] private LocalizedStringBundle weightString;
    /// <summary>
    /// Raised through SendGetItem with the moved part whenever an item enters the bag from the
    /// inventory.
    /// </summary>
    public event EventManager.ItemAction OnGetItem;

    /// <summary>
    /// Its interactable flag doubles as the open state: isActive reads it, and SetActive returns
    /// early when it already matches.
    /// </summary>
    private CanvasGroup view;
    private Box m_Box;
    protected Box Box
    {
        get
        {
            return m_Box;
        }
    }
    public bool isActive => view.interactable;

    public void DestroyEmptyItem(IconItem itemIcon)
    {
        if (itemIcon != null)
        {
            cellHolder.DeleteIcon(itemIcon);
            Destroy(itemIcon.gameObject);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        view = GetComponent<CanvasGroup>();
        takeAll.onClick.AddListener(TakeAllButtonClick);
        // Plain assignment replaces any weight callback previously set on the holder, so this
        // bag's label is the one refreshed.
        cellHolder.OnUpdateWeight = UpdateTextLabel;
        // The photo stays hidden until Open finds a sprite to show.
        if (photo != null)
            if (photo.enabled)
                photo.enabled = false;
    }
    private void SetState(bool enable)
    {
        // The true argument also finds inactive children, so the canvas and raycaster are switched
        // even when their objects are disabled.
        Canvas canvas = GetComponentInChildren<Canvas>(true);
        if (canvas)
            canvas.enabled = enable;
        GraphicRaycaster graphicRaycaster = GetComponentInChildren<GraphicRaycaster>(true);
        if (graphicRaycaster)
            graphicRaycaster.enabled = enable;
    }

    /// <summary>
    /// While the properties popup is open (state true) the three action buttons are disabled, and
    /// they are enabled again when it closes.
    /// </summary>
    private void OnActionPopupStateChanged(bool state)
    {
        takeAll.interactable = !state;
        if (craftButton)
            craftButton.interactable = !state;
        if (disasembleButton)
            disasembleButton.interactable = !state;
    
    }

    public void SetVisible(bool enable)
    {
        // Only alpha changes; interactable and raycast blocking stay as they are, so an invisible
        // bag still counts as active.
        view.alpha = enable ? 1 : 0;
    }

    /// <summary>
    /// Hides the bag while a preview is open and shows it again afterwards, but only if the bag is
    /// currently open.
    /// </summary>
    private void OnPreviewStateChanged(bool state)
    {
        if (isActive)
            SetVisible(!state);
    }

    /// <summary>
    /// Each subscription added here is removed in OnDisable, so the two lists must be kept in step.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.OnPropertiesPopupStateChanged += OnActionPopupStateChanged;
        EventManager.Instance.OnItemBacklight += cellHolder.ChangeItemBacklight;
        EventManager.Instance.OnHighlightWeaponItemForAmmo += HighlightWeaponForAmmo;
        EventManager.Instance.OnPreviewStateChanged += OnPreviewStateChanged;
        Workbench.OnWorkbanchOpened.AddListener(OnWorkbenchOpened);
        Workbench.OnWorkbanchClosed.AddListener(OnWorkbenchClosed);
        if (craftButton)
            craftButton.onClick.AddListener(OnCreate);
        if (disasembleButton)
            disasembleButton.onClick.AddListener(OnDissasemble);
    }

    public List<IconItem> GetWeaponIcons(AmmoItem ammo)
    {
        // Keeps icons whose item is a WeaponItem with Ammo equal to the given ammo; a non-weapon
        // icon never matches.
        return cellHolder.icons.FindAll((x) =>
                {
                    WeaponItem weaponItem = x.Item as WeaponItem;
                    return weaponItem != null && weaponItem.Ammo.Equals(ammo);
                });
    }

    private void OnCreate()
    {
        // Crafting needs the open box to be a Workbench; otherwise an error is logged and nothing
        // happens. TryCreate takes the whole cell holder as its source.
        Workbench workbench = this.Box as Workbench;
        if (workbench == null)
        {
            Debug.LogError("You only can create items on the workbanches");
            return;
        }
        workbench.TryCreate(cellHolder, Recipe.RecipeType.Assembly);
    }
    /// <summary>
    /// Buttons are shown through their CanvasGroup rather than SetActive. GetComponent's result is
    /// used unchecked, so each button needs a CanvasGroup.
    /// </summary>
    private void OnWorkbenchOpened()
    {
        if (craftButton)
        {
            CanvasGroup canvasGroup = craftButton.GetComponent<CanvasGroup>();
            canvasGroup.interactable = true;
            canvasGroup.alpha = 1f;
            canvasGroup.blocksRaycasts = true;
        }
        if (disasembleButton)
        {
            CanvasGroup canvasGroup = disasembleButton.GetComponent<CanvasGroup>();
            canvasGroup.interactable = true;
            canvasGroup.alpha = 1f;
            canvasGroup.blocksRaycasts = true;
        }
    }
    private void OnWorkbenchClosed()
    {
        if (craftButton)
        {
            CanvasGroup canvasGroup = craftButton.GetComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;
        }
        if (disasembleButton)
        {
            CanvasGroup canvasGroup = disasembleButton.GetComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;
        }
    }

    private void OnDisable()
    {
        EventManager.Instance.OnPropertiesPopupStateChanged -= OnActionPopupStateChanged;
        EventManager.Instance.OnItemBacklight -= cellHolder.ChangeItemBacklight;
        EventManager.Instance.OnHighlightWeaponItemForAmmo -= HighlightWeaponForAmmo;
        Workbench.OnWorkbanchOpened.RemoveListener(OnWorkbenchOpened);
        Workbench.OnWorkbanchClosed.RemoveListener(OnWorkbenchClosed);
        EventManager.Instance.OnPreviewStateChanged -= OnPreviewStateChanged;
        if (craftButton)
            craftButton.onClick.RemoveListener(OnCreate);
        if (disasembleButton)
            disasembleButton.onClick.RemoveListener(OnDissasemble);
    }
    private void HighlightWeaponForAmmo(BaseItem ammo, bool state)
    {
        // A non-ammo item becomes null here. Each matching weapon is re-broadcast as
        // ItemBacklight, which reaches cellHolder.ChangeItemBacklight through the subscription
        // made in OnEnable.
        List<IconItem> icons = GetWeaponIcons(ammo as AmmoItem);
        for (int i = 0; i < icons.Count; i++)
        {
            IconItem itemIcon = icons[i];
            EventManager.Instance.ItemBacklight(itemIcon.Item, state);
        }
    }
    public void OnDissasemble()
    {
        Workbench workbench = this.Box as Workbench;
        if (workbench == null)
        {
            Debug.LogError("You only can create items on the workbenches");
            return;
        }
        workbench.TryCreate(cellHolder,Recipe.RecipeType.Disassembly);
    }
    public void ChangeItemBacklight(IconItem item, bool enable)
    {
        cellHolder.ChangeItemBacklight(item, enable);
    }

    private void UpdateTextLabel()
    {
        // While the label is inactive no text is written; it is recomputed on the next call after
        // it becomes active.
        if (!weight.gameObject.activeInHierarchy)
            return;
        // The localized string serves as the format, with TotalWeight filling placeholder {0}.
        weight.text = string.Format((string)weightString, cellHolder.TotalWeight);
    }

    private void TakeAllButtonClick()
    {
        // The loop keeps indexing icons after RemoveIcon and clears the list itself at the end, so
        // RemoveIcon must leave the list intact. Each icon goes to the inventory with its full
        // count.
        for (int i = 0; i < cellHolder.icons.Count; i++)
        {
            cellHolder.RemoveIcon(cellHolder.icons[i], true);
            Inventory.Instance.AddIcon(cellHolder.icons[i], cellHolder.icons[i].Item.Count, true);
        }
        cellHolder.icons.Clear();
        AudioManager.Instance.PlaySound("onTakeAllClick");
        takeAll.gameObject.SetActive(false);
        UpdateTextLabel();
    }

    /// <summary>
    /// True only while a box is open, it has an Id, and that Id's number equals id.
    /// </summary>
    public bool CurrentlyUsingId(int id) => m_Box != null && m_Box.Id != null && m_Box.Id.Id == id;

    public List<BaseItem> GetCurrentItems()
    {
        return cellHolder.icons.ConvertAll<BaseItem>(x => x.Item);
    }
    public void Open(Box box, NPC npcProvider)
    {
        if(nameText)
            nameText.text = string.Empty;
        // The items now live in the holder and the box is emptied; they go back to the box when
        // the bag closes.
        m_Box = box;
        if (m_Box.ItemsCount > 0)
        {
            if (!takeAll.gameObject.activeInHierarchy)
                takeAll.gameObject.SetActive(true);
            foreach (var item in m_Box.Items)
            {
                cellHolder.CreateItem(item, true);
            }
            m_Box.Clear();
        }
        else
        {
            takeAll.gameObject.SetActive(false);
        }
        Inventory.Instance.SetActive(true);
        Equpment.Instance.SetActive(true);
        // A value of 1 scrolls the list to its top.
        m_scrollRect.verticalNormalizedPosition = 1f;
        bool isNpc = (npcProvider != null);
        if (photo != null)
        {
            // An NPC's photo takes precedence over the box's; a null sprite hides the image.
            Sprite current = isNpc ? npcProvider.GetPhoto : box.GetPhoto;
            if (current != null)
            {
                photo.sprite = current;
                if (!photo.enabled)
                    photo.enabled = true;
            }
            else if (photo.enabled)
                photo.enabled = false;
        }

        if(nameText)
            nameText.text = isNpc ? npcProvider.GetName + "\n" + ((IAdditionalTextProvider)npcProvider).AdditionalText : box.GetName;  
        // If the bag is already open, SetActive returns early, so input is not locked a second
        // time.
        SetActive(true);
    }

    /// <summary>
    /// Move an item icon in bag to the inventory
    /// </summary>
    /// <param name="icon">icon of an item to remove</param>
    /// <param name="count">amount of an item to remove</param>
    public void RemoveItemToInventory(IconItem icon, int count)
    {
        // Partial stack: with a stack of 10 and count 3, the bag's item drops to 7 and a copy of 3
        // becomes a new inventory icon, while the icon stays in the bag. A full count or a
        // non-stackable item moves the whole icon.
        if (icon.Item.IsStackable && icon.Item.Count != count)
        {
            BaseItem baseItem = icon.Item;
            baseItem.Count -= count;
            baseItem = baseItem.Copy(count);
            cellHolder.RecalculateWeight();
            Inventory.Instance.CreateIcon(baseItem, true);
        }
        else
        {
            cellHolder.RemoveIcon(icon, true);
            cellHolder.icons.Remove(icon);
            Inventory.Instance.AddIcon(icon, count, true);
        }
        // The take-all button is hidden once the bag is empty.
        if (cellHolder.icons.Count == 0 && takeAll.gameObject.activeInHierarchy)
            takeAll.gameObject.SetActive(false);
        cellHolder.RecalculateWeight();
        UpdateTextLabel();
    }

    /// <summary>
    /// Move an item icon in a grid inventory to the bag
    /// </summary>
    /// <param name="icon">icon of an item to remove</param>
    /// <param name="count">amount of an item to remove</param>
    /// <param name="updateGrid">if you want to update position of an icon in a grid inventory</param>
    public void AddItemFromInventory(IconItem icon, int count, bool updateGrid)
    {
        // Same split in the other direction: the inventory keeps the remainder, the bag gets a
        // copy, and OnGetItem receives only the moved part.
        if (icon.Item.IsStackable && icon.Item.Count != count)
        {
            BaseItem baseItem = icon.Item;
            baseItem.Count -= count;
            baseItem = baseItem.Copy(count);
            cellHolder.CreateItem(baseItem, true);
            Inventory.Instance.UpdateWight();
            SendGetItem(baseItem);
        }
        else
        {
            // updateGrid is passed on so the inventory can reposition the icon in its grid.
            Inventory.Instance.MoveIcon(icon, true, updateGrid);
            cellHolder.AddIcon(icon, count, true);
            SendGetItem(icon.Item);
        }
        if (cellHolder.icons.Count > 0 && !takeAll.gameObject.activeInHierarchy)
            takeAll.gameObject.SetActive(true);
        cellHolder.RecalculateWeight();
        UpdateTextLabel();
    }

    public void SetActive(bool enable)
    {
        if (view.interactable == enable)
            return;
        // Alpha gets the same value on every pass, so the result equals one assignment; with no
        // children, alpha is left unchanged.
        for (int i = 0; i < transform.childCount; i++)
        {
            view.alpha = enable ? 1 : 0;
        }
        view.interactable = enable;
        view.blocksRaycasts = enable;
        // Closing returns each remaining item to the box before the icons are destroyed, then
        // closes the box and drops the reference.
        if (!enable)
        {
            foreach (IconItem item in cellHolder.icons)
            {
                m_Box.AddItem(item.Item);
            }
            cellHolder.DestroyItems();
            if (m_Box)
            {
                m_Box.Close();
                m_Box = null;
            }
        }
        
        if (enable)
        {
            // This bag is passed as the lock owner, and the same object releases the lock on
            // close.
            EventManager.Instance.LockInput(this);
        }
        else
        {
            EventManager.Instance.UnlockInput(this);
        }
        SetState(enable);
    }

    private void SendGetItem(BaseItem item)
    {
        // The null check skips the call when nothing is subscribed.
        if (OnGetItem != null)
        {
            OnGetItem.Invoke(item);
        }
    }
}
