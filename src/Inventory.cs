/*
 * Keeps the player's carried items as a singleton Unity UI panel. The item list inherited from
 * ItemHolder (m_holder) holds the item data, while cellHolder owns the icon objects, their grid
 * placement and the running weight. At start it loads the holder's items, caches the full item
 * catalogue from SQLite and builds one icon per item, handing icons of items the player is wearing
 * to Equpment. While enabled it listens to EventManager and Equpment events to add, remove and
 * restack icons. It also clears everything when a level reload starts and reloads from save data
 * or the database when the reload ends. Adding, loading, dropping or removing items raises the
 * static events, and SetActive opens and closes the panel and locks or unlocks input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Visibility, interaction and raycast blocking all go through this required CanvasGroup, which
/// Awake fetches into view.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Inventory : ItemHolder
{
    [SerializeField] private Text money;

    [SerializeField] private Text weight;

    [SerializeField] private ScrollRect m_ScrollRect;

    [SerializeField] private CellHolder cellHolder;

    [SerializeField] private Image photo;

    [SerializeField] private LocalizedStringBundle bottomString;

    [SerializeField]
    private LocalizedStringBundle moneyString;

    /// <summary>
    /// Starts at DefaultMaxWeight (70) unless set in the inspector; at runtime set it through
    /// MaxWeight so the weight label is redrawn.
    /// </summary>
    [SerializeField] 
    private int maxWeight = DefaultMaxWeight;

    private CanvasGroup view;

    private static Inventory instance;
    
    private static List<BaseItem> allItems = null;
    
    /// <summary>
    /// Loaded from SQLite on first read and cached after that; Start's LoadAllItems also overwrites
    /// the cache, so reads after startup see that load.
    /// </summary>
    public static List<BaseItem> AllItems {
        get
        {
            if (allItems == null)
            {
                allItems = SQLite.GetAllItems();
            }
            return allItems;
        }
    }
    
    private static readonly int defaultMaxWeight = 70;

    /// <summary>
    /// Unlike AllItems this is not cached: each read runs a new SQLite query, passing true.
    /// </summary>
    public static List<BaseItem> AllTempItems
    {
        get => SQLite.GetAllItems(true);
    }

    public static int DefaultMaxWeight => defaultMaxWeight;

    public int MaxWeight
    {
        get => maxWeight;
        set
        {
            // UpdateWeight reads MaxWeight, so the field must be assigned before the label is
            // redrawn.
            maxWeight = value;
            UpdateWeight();
        }
    }

    /// <summary>
    /// 80% of MaxWeight, truncated to an int: the default 70 gives 56, and a max of 73 gives 58.4,
    /// which becomes 58.
    /// </summary>
    public int OverloadWeight => (int)(MaxWeight * 0.8f);

    public static Inventory Instance => instance;

    /// <summary>
    /// The panel counts as open exactly when its CanvasGroup is interactable; SetVisible changes
    /// only alpha, so a panel hidden for a preview still counts as open.
    /// </summary>
    public bool isActive => view.interactable;

    public float Weight => cellHolder.TotalWeight;

    /// <summary>
    /// Set by the inventory access event and reset to true by MakeRestart; while it is false,
    /// SetActive ignores both open and close requests.
    /// </summary>
    private bool canBeOpened = true;
    #region events

    public static event EventManager.ItemAction OnDropItem;
    public static event EventManager.ItemAction OnRemoveItem;
    public static event EventManager.ItemAction OnAddItem;
    public static event EventManager.ItemAction OnItemLoaded;

    #endregion

    #region public metohds

    /// <summary>
    /// Asks Equpment to restore every item that has an icon in the grid; TryRestore decides which
    /// of them are actually put back on.
    /// </summary>
    public void ReequipQuickItems()
    {
        foreach (var icon in cellHolder.icons)
        {
            Equpment.Instance.TryRestore(icon.Item);
        }
    }
    
    void SetState(bool enable)
    {
        Disabler.SetState(gameObject, enable);
    }

    /// <summary>
    /// Looks up the item by reference in the list, and returns false before the list exists.
    /// </summary>
    public bool HasItem(BaseItem item)
    {
        if (m_holder == null)
        {
            return false;
        }
        return m_holder.Contains(item);
    }

    /// <summary>
    /// choose item from list by prefab name
    /// </summary>
    public bool HasItem(string prefabName)
    {
        return GetItem(prefabName) != null;
    }

    /// <summary>
    /// Compares the cached PickupPathHash first as a cheap filter and then confirms with an ordinal
    /// string match, so a hash collision cannot return the wrong item. Null entries are skipped,
    /// and the first match wins.
    /// </summary>
    public BaseItem GetItem(string prefabName)
    {
        if (m_holder == null)
        {
            return null;
        }
        int hash = prefabName.GetHashCode();
        for (int i = 0; i < m_holder.Count; i++)
        {
            BaseItem item = m_holder[i];
            if (item != null && item.PickupPathHash== hash && item.PickUpPath.Equals(prefabName, StringComparison.Ordinal))
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Ignores the new and old amounts and recounts the whole weight.
    /// </summary>
    void OnAmmoAmountChanged(int current, int previous)
    {
        cellHolder.RecalculateWeight();
    }

    public void RecalculateWeight()
    {
        cellHolder.RecalculateWeight();
    }
    
    public void RemoveWeightOf(BaseItem item)
    {
        cellHolder.RemoveWeightOf(item);
    }

    public void RemoveWeightOf(BaseItem item, int count)
    {
        cellHolder.RemoveWeightOf(item, count);
    }

    public void AddWeightOf(BaseItem item)
    {
        cellHolder.AddWeightOf(item);
    }
    #endregion

    #region methods

    /// <summary>
    /// Each Send helper raises its static event only when it has subscribers, so raising it with
    /// none attached does nothing.
    /// </summary>
    private void SendDropItem(BaseItem item)
    {
        if (OnDropItem != null)
        {
            OnDropItem.Invoke(item);
        }
    }

    private void SendRemoveItem(BaseItem item)
    {
        if (OnRemoveItem != null)
        {
            OnRemoveItem.Invoke(item);
        }
    }

    private void SendAddItem(BaseItem item)
    {
        if (OnAddItem != null)
        {
            OnAddItem.Invoke(item);
        }
    }

    private void SendItemLoaded(BaseItem item)
    {
        if (OnItemLoaded != null)
        {
            OnItemLoaded.Invoke(item);
        }
    }

    /// <summary>
    /// Keeps the first Inventory as the singleton. A later copy destroys its own GameObject and
    /// returns before it takes the CanvasGroup or hooks the weight callback. Pointing
    /// cellHolder.OnUpdateWeight at UpdateWeight makes the label follow every weight change the
    /// grid reports.
    /// </summary>
    protected virtual void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        view = GetComponent<CanvasGroup>();
        cellHolder.OnUpdateWeight = UpdateWeight;
    }

    /// <summary>
    /// Runs in sequence: the holder's own items must finish loading before the catalogue is cached
    /// and icons are built, and the panel is hidden last. LoadIcons is started without waiting, so
    /// SetActive(false) can run before any icon exists, and an empty list builds no icons at all.
    /// </summary>
    protected IEnumerator Start()
    {
        yield return StartCoroutine(LoadItems());
        yield return StartCoroutine(LoadAllItems());
        if (m_holder.Count > 0)
        {
            StartCoroutine(LoadIcons());
        }

        // SetActive returns early when the state already matches, so this hides the panel only if
        // the CanvasGroup starts interactable and canBeOpened is true.
        SetActive(false);
    }

    IEnumerator LoadAllItems()
    {
        allItems = SQLite.GetAllItems();
        yield return null;
    }

    /// <summary>
    /// Builds one icon per non-null item, and icons of items the player wears are also handed to
    /// Equpment. Each item has its own try block, so a failure is logged and the remaining items
    /// still load. The weapon index is rebuilt once, at the end.
    /// </summary>
    IEnumerator LoadIcons()
    {
        //delay execution for some time, should prevent null reference exception
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < m_holder.Count; i++)
        {
            if (m_holder[i] != null)
            {
                try
                {
                    if (m_holder[i].wearState == WearState.Player)
                    {
                        IconItem icon = LoadIcon(m_holder[i]);
                        Equpment.Instance.CreateItem(icon);
                    }
                    else
                    {
                        LoadIcon(m_holder[i]);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Error loading icon " + e, this);
                }
            }
        }

        Player.Instance.RebuildWeaponIndex();
    }

    /// <summary>
    /// While the panel is open, a preview turning on hides it by alpha alone and turning off shows
    /// it again; a closed panel is left untouched.
    /// </summary>
    void OnPreviewStateChanged(bool state)
    {
        if (isActive)
        {
            SetVisible(!state);
        }
    }

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable; keep the two lists in step when
    /// adding handlers.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.Instance.OnUseItem += RemoveEmptyIcon;
        EventManager.Instance.OnPickUpItem += CreatePickUpIcon;
        EventManager.Instance.OnHighlightWeaponItemForAmmo += HighlightWeaponForAmmo;
        // The backlight event goes straight to cellHolder, which is how the requests sent by
        // HighlightWeaponForAmmo reach the grid.
        EventManager.Instance.OnItemBacklight += cellHolder.ChangeItemBacklight;
        // Reload start tears down all icons and reload end rebuilds them in MakeRestart, so these
        // two handlers depend on running in that order.
        EventManager.Instance.OnLevelReloadStart += RemoveIcons;
        EventManager.Instance.OnLevelReloadEnd += MakeRestart;
        EventManager.Instance.OnAmmoChanged += OnAmmoAmountChanged;
        EventManager.Instance.OnInventoryAccessStateChanged += OnInventoryAccessStateChanged;
        Equpment.Instance.OnDropItem += OnEqupment_DropItem;
        Equpment.Instance.OnWearItem += RemoveIcon;
        EventManager.Instance.OnPreviewStateChanged += OnPreviewStateChanged;
        EventManager.Instance.OnLoadFinalStage += OnReloadEnd;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.Instance.OnUseItem -= RemoveEmptyIcon;
        EventManager.Instance.OnPickUpItem -= CreatePickUpIcon;
        EventManager.Instance.OnHighlightWeaponItemForAmmo -= HighlightWeaponForAmmo;
        EventManager.Instance.OnItemBacklight -= cellHolder.ChangeItemBacklight;
        EventManager.Instance.OnLevelReloadStart -= RemoveIcons;
        EventManager.Instance.OnLevelReloadEnd -= MakeRestart;
        EventManager.Instance.OnAmmoChanged -= OnAmmoAmountChanged;
        EventManager.Instance.OnInventoryAccessStateChanged -= OnInventoryAccessStateChanged;
        // Subscribed in OnEnable, so re-enabling restores this handler.
        Equpment.Instance.OnDropItem -= OnEqupment_DropItem;
        Equpment.Instance.OnWearItem-= RemoveIcon;
        EventManager.Instance.OnPreviewStateChanged -= OnPreviewStateChanged;
        EventManager.Instance.OnLoadFinalStage -= OnReloadEnd;
    }

    private void OnReloadEnd()
    {
        cellHolder.RecalculateWeight();
    }

    private void OnInventoryAccessStateChanged(bool newState)
    {
        canBeOpened = newState;
    }

    /// <summary>
    /// Finds weapon icons whose ammo equals the given item and sends a backlight request for each
    /// through EventManager rather than changing them directly, so every listener to that event
    /// sees it.
    /// </summary>
    private void HighlightWeaponForAmmo(BaseItem ammo, bool state)
    {
        List<IconItem> icons = GetWeaponIcons(ammo as AmmoItem);
        for (int i = 0; i < icons.Count; i++)
        {
            IconItem iconItem = icons[i];
            EventManager.Instance.ItemBacklight(iconItem.Item, state);
        }
    }

    /// <summary>
    /// Rebuilds this holder's item list after a level reload. A saved entry for this Id wins; with
    /// no save key, or a save without this Id, the items come from the database. A null result
    /// becomes an empty list so that later Count and Add calls work. Icons are then rebuilt as in
    /// LoadIcons, but at once rather than after the end of the frame.
    /// </summary>
    void MakeRestart()
    {
        // Without an Id there is nothing to look up, so the inventory stays empty and canBeOpened
        // is not reset.
        if (Id == null)
        {
            return;
        }
        canBeOpened = true;
         List<BaseItem> restored = null;
        Func<List<BaseItem>> getItems = () =>
        {
            return SQLite.Instance.GetItems(Id.Id);
        };
        if (!PlayerSaveManager.HasKey(ItemSaveInfo.SavePath))
        {
            restored = getItems();
        }
        else
        {
            ItemSaveInfo info =
                PlayerSaveManager.LoadSave<ItemSaveInfo>(ItemSaveInfo.SavePath);
            if (info.HasHolder(Id.Id))
            {
                restored = info.GetHolderForId(Id.Id).Items;
            }
            else
            {
                restored = getItems();
            }
        }

        if (restored != null)
        {
            m_holder = restored;
        }
        else
        {
            m_holder = new List<BaseItem>();
        }

        for (int i = 0; i < m_holder.Count; i++)
        {
            if (m_holder[i] != null)
            {
                try
                {
                    if (m_holder[i].wearState == WearState.Player)
                    {
                        IconItem icon = LoadIcon(m_holder[i]);
                        Equpment.Instance.CreateItem(icon);
                    }
                    else
                    {
                        LoadIcon(m_holder[i]);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Error loading items " + e);
                }
            }
        }
        Player.Instance.RebuildWeaponIndex();
    }

    /// <summary>
    /// Icons of items kept in the inventory are taken out of the grid, icons of items worn
    /// elsewhere are taken from Equpment, and each icon GameObject is destroyed either way. Both
    /// lists are then emptied, the weapon index is rebuilt and the weight recounted, which leaves
    /// the inventory empty until MakeRestart refills it.
    /// </summary>
    void RemoveIcons()
    {
        foreach (IconItem icon in cellHolder.icons)
        {
            if (icon.Item.wearState == WearState.Inventory)
            {
                cellHolder.RemoveIcon(icon);
            }
            else
            {
                Equpment.Instance.RemoveItem(icon);
            }

            Destroy(icon.gameObject);
        }

        cellHolder.icons.Clear();
        m_holder.Clear();
        Player.Instance.RebuildWeaponIndex();
        cellHolder.RecalculateWeight();
    }

    /// <summary>
    /// Equpment has already dropped the item, so only the list entry and the icon reference are
    /// removed here; no grid cells are touched and no icon is destroyed.
    /// </summary>
    void OnEqupment_DropItem(IconItem icon)
    {
        m_holder.Remove(icon.Item);
        cellHolder.icons.Remove(icon);
        cellHolder.RecalculateWeight();
    }

    public void RemoveItemFromInventory(BaseItem item)
    {
        IconItem iconToDestroy = cellHolder.icons.Find(x => x.Item == item);
        if (iconToDestroy == null)
        {
            Debug.LogError("Can't find icon for item");
            return;
        }
        // Taken off first so equipment no longer holds the icon when it is destroyed; the full
        // count removes the whole stack.
        Equpment.Instance.TakeOffItem(iconToDestroy, true);
        DropItem(iconToDestroy, iconToDestroy.Item.Count, true);
    }

    /// <summary>
    /// Runs when an item is worn. QuickSelect items keep their grid icon; any other item leaves the
    /// grid, with false passed in the weight-flag position where MoveIcon passes countWeight.
    /// </summary>
    void RemoveIcon(IconItem icon, bool playSound)
    {
        if ((icon.Item.WearType & WearTypes.QuickSelect) != WearTypes.QuickSelect)
        {
            cellHolder.RemoveIcon(icon, false);     
        }
    }

    /// <summary>
    /// Pushes the grid's total to EventManager and writes it into the label, with the total and
    /// MaxWeight as format arguments 0 and 1.
    /// </summary>
    void UpdateWeight()
    {
        float w = cellHolder.TotalWeight;
        EventManager.Instance.UpdatePlayerItemsWeight(w);
        weight.text = string.Format(bottomString, w, MaxWeight);
    }

    /// <summary>
    /// Recounts the weight first, then removes the icon only if its item count is zero or below,
    /// using MoveIcon with no weight counting and a grid update.
    /// </summary>
    void RemoveEmptyIcon(IconItem icon)
    {
        cellHolder.RecalculateWeight();
        if (icon.Item.Count <= 0)
        {
            MoveIcon(icon, false,true);
        }
    }

    public void RemoveAllEmptyIcons()
    {
        // Runs backwards because MoveIcon removes icons from cellHolder.icons, and counting down
        // keeps the indices still to visit valid.
        for (var i = cellHolder.icons.Count - 1; i >= 0; i--)
        {
            RemoveEmptyIcon(cellHolder.icons[i]);
        }
    }

    public void ChangeItemBacklight(IconItem item, bool enable)
    {
        cellHolder.ChangeItemBacklight(item, enable);
    }

    private void CreatePickUpIcon(BaseItem item)
    {
        CreateIcon(item);
    }

    /// <summary>
    /// Does nothing when the state already matches or while canBeOpened is false. On open it
    /// refreshes the photo, money text, weight and item positions, scrolls to the top (1 is the top
    /// for verticalNormalizedPosition), and forces a garbage collection and an unload of unused
    /// assets. Input is locked while the panel is open and unlocked on close, and Disabler gets the
    /// new state last.
    /// </summary>
    public void SetActive(bool enable)
    {
        if (view.interactable == enable) return;
        
        if (!canBeOpened) return;

        view.alpha = (enable ? 1 : 0);
        view.interactable = enable;
        view.blocksRaycasts = enable;

        if (enable)
        {
            ShowPlayerPhoto();
            money.text = string.Format(moneyString, Player.Instance.Money);
            cellHolder.RecalculateWeight();
            cellHolder.UpdateItemsPosition();
            m_ScrollRect.verticalNormalizedPosition = 1f;
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }
        if (enable)
            EventManager.Instance.LockInput(this);
        else EventManager.Instance.UnlockInput(this);
        SetState(enable);
    }

    public void SetVisible(bool enable)
    {
        view.alpha = (enable ? 1 : 0);
    }

    /// <summary>
    /// Shows the player's sprite when there is one and disables the Image otherwise; with no photo
    /// field set, nothing happens.
    /// </summary>
    private void ShowPlayerPhoto()
    {
        if (photo != null)
        {
            Sprite drSprite = Player.Instance.GetPhoto;
            if (drSprite != null)
            {
                photo.sprite = drSprite;
                if (!photo.enabled)
                {
                    photo.enabled = true;
                }
            }
            else if (photo.enabled)
            {
                photo.enabled = false;
            }
        }
    }

    /// <summary>
    /// Adds a new item's data and asks the grid for an icon, passing countWeight through. A
    /// stackable item whose PickUpPath is already in the list is not added again, yet
    /// cellHolder.CreateItem and the add event still run for it.
    /// </summary>
    public void CreateIcon(BaseItem item, bool countWeight = true)
    {
        if (item.IsStackable)
        {
            if (m_holder.Find((BaseItem i) => i != null && i.PickUpPath == item.PickUpPath) == null)
            {
                m_holder.Add(item);
            }
        }
        else
        {
            m_holder.Add(item);
        }

        cellHolder.CreateItem(item, countWeight);
        SendAddItem(item);
    }

    /// <summary>
    /// Builds an icon for an item that is already in the list, so it only touches the grid and
    /// raises the loaded event, never the add event.
    /// </summary>
    IconItem LoadIcon(BaseItem item)
    {
        IconItem icon = cellHolder.CreateItem(item);
        SendItemLoaded(item);
        return icon;
    }

    /// <summary>
    /// Follows the same list rule as CreateIcon, but stackable items are matched by PrefabName, and
    /// the event carries the item returned by cellHolder.AddIcon rather than icon.Item.
    /// </summary>
    public void AddIcon(IconItem icon, int count, bool countWeight)
    {
        if (icon.Item.IsStackable)
        {
            if (m_holder.Find((BaseItem i) => i != null && i.PrefabName == icon.Item.PrefabName) == null)
            {
                m_holder.Add(icon.Item);
            }
        }
        else
        {
            m_holder.Add(icon.Item);
        }

        BaseItem addedItem = cellHolder.AddIcon(icon, count, countWeight);
        SendAddItem(addedItem);
    }

    public void UpdateIconPosition(IconItem icon)
    {
        cellHolder.SetItemPosition(icon);
    }

    /// <summary>
    /// Detaches an icon from this inventory's lists without destroying it; grid cells are released
    /// only when updateGrid is true.
    /// </summary>
    public void MoveIcon(IconItem icon, bool countWeight, bool updateGrid)
    {
        m_holder.Remove(icon.Item);
        cellHolder.icons.Remove(icon);
        if (updateGrid)
        {
            cellHolder.RemoveIcon(icon, countWeight);
        }
    }

    public void Remove(BaseItem item)
    {
        IconItem iconToDestroy = cellHolder.icons.Find(x => x.Item.Equals(item));
        if (iconToDestroy == null)
        {
            return;
        }

        DropItem(iconToDestroy, item.Count, true);
    }

    /// <summary>
    /// Subtracts from the stack and drops the icon only when nothing is left. Passing the already
    /// reduced count makes DropItem's checks line up: with 3 held and 3 removed, Count becomes 0
    /// and DropItem gets 0. The list entry is then removed because count &lt;= 0, and a stackable
    /// icon is removed because 0 equals 0.
    /// </summary>
    public void Remove(BaseItem item, int count)
    {
        IconItem iconToDestroy = cellHolder.icons.Find(x => x.Item.Equals(item));
        if (iconToDestroy == null)
        {
            return;
        }
        iconToDestroy.Item.Count -= count;
        if (iconToDestroy.Item.Count <= 0)
        {
            DropItem(iconToDestroy, item.Count, true);
        }
        RecalculateWeight();
    }
    /// <summary>
    /// Removes count units of the icon's item, and the list entry goes when count covers the whole
    /// stack or is zero or less. A stackable item whose Count equals count loses its icon and is
    /// unequipped. A smaller count keeps the icon and lowers Count: with 5 held, dropping 2 leaves
    /// 3 and hands a copy of 2 to the drop event. fullyRemove picks OnRemoveItem over OnDropItem,
    /// and on a partial removal that event gets the original item, not the copy.
    /// </summary>
    public void DropItem(IconItem icon, int count, bool fullyRemove = false)
    {
        m_holder.RemoveAll(x => (x == icon.Item) && (x.Count <= count || count <= 0));
        if (icon.Item.IsStackable)
        {
            if (icon.Item.Count == count)
            {
                cellHolder.RemoveIcon(icon);
                cellHolder.icons.Remove(icon);
                if (!fullyRemove)
                {
                    SendDropItem(icon.Item);
                }
                else
                {
                    SendRemoveItem(icon.Item);
                }
                Equpment.Instance.TakeOffItem(icon);
                Destroy(icon.gameObject);
            }
            else
            {
                icon.Item.Count -= count;
                cellHolder.RecalculateWeight();
                BaseItem newItem = icon.Item.Copy(count);
                if (!fullyRemove)
                {
                    SendDropItem(newItem);
                }
                else
                {
                    SendRemoveItem(icon.Item);
                }
            }
        }
        else
        {
            // Non-stackable items always lose their icon, and weapons are also removed from
            // Equpment before the take-off.
            cellHolder.RemoveIcon(icon);
            cellHolder.icons.Remove(icon);
            if (!fullyRemove)
            {
                SendDropItem(icon.Item);
            }
            else
            {
                SendRemoveItem(icon.Item);
            }
            Destroy(icon.gameObject);
            //set hint icon for weapon
            if (icon.Item is WeaponItem)
            {
                Equpment.Instance.RemoveWeapon(icon);
            }
            Equpment.Instance.TakeOffItem(icon);
        }
    }

    public void UpdateWight()
    {
        cellHolder.RecalculateWeight();
    }

    /// <summary>
    /// Finds the icon holding this weapon's ammo item; if there is no such icon, the count is 0.
    /// </summary>
    public int GetAmmoCount(WeaponItem weapon)
    {
        IconItem icon = cellHolder.icons.Find(x => x.Item.Equals(weapon.Ammo));
        if (icon != null)
        {
            return icon.Item.Count;
        }
        else
        {
            return 0;
        }
    }

    public List<IconItem> GetWeaponIcons(AmmoItem ammo)
    {
        return cellHolder.icons.FindAll(x => x.Item is WeaponItem && (x.Item as WeaponItem).Ammo.Equals(ammo));
    }

    public IconItem GetAmmoIcon(WeaponItem weapon)
    {
        return cellHolder.icons.Find(x => x.Item.Equals(weapon.Ammo));
    }

    /// <summary>
    /// A null icon is ignored; otherwise the item leaves the list and the grid deletes the icon.
    /// </summary>
    public void DestroyEmptyItem(IconItem icon)
    {
        if (icon != null)
        {
            m_holder.Remove(icon.Item);
            cellHolder.DeleteIcon(icon);
        }
    }

    public IconItem GetIcon(int index)
    {
        return cellHolder.icons[index];
    }

    public int IconsCount
    {
        get { return cellHolder.icons.Count; }
    }

    /// <summary>
    /// Returns a copy of the icon list, so clearing the grid and the list afterwards leaves the
    /// caller's list intact.
    /// </summary>
    public List<IconItem> GetIcons(bool clearHolderAndCell = false)
    {
        List<IconItem> items = new List<IconItem>(cellHolder.icons);
        if (clearHolderAndCell)
        {
            cellHolder.Clear();
            m_holder.Clear();
        }

        return items;
    }

    /// <summary>
    /// Puts the icon at the front of both lists without placing it in the grid, recounting the
    /// weight or raising events; an icon that is already present is ignored.
    /// </summary>
    public void AddItem(IconItem icon)
    {
        if (cellHolder.icons.Contains(icon))
        {
            return;
        }

        m_holder.Insert(0, icon.Item);
        cellHolder.icons.Insert(0, icon);
    }

    /// <summary>
    /// Merges a batch of icons. A stackable icon that matches an existing one by PrefabName adds
    /// its count to that stack, keeps the real-money flag if either icon had it, and is passed to
    /// onStack after the loop. Other icons are appended to both lists and placed in the grid,
    /// unless the player wears the item and it lacks QuickSelect. The weight is recounted once at
    /// the end, not per icon.
    /// </summary>
    public void AddIcons(List<IconItem> icons, Action<IconItem> onStack = null)
    {
        List<IconItem> addedItems = new List<IconItem>();
        foreach (IconItem icon in icons)
        {
            IconItem existed =
                cellHolder.icons.Find(x => x.Item.IsStackable && x.Item.PrefabName == icon.Item.PrefabName);
            if (existed != null)
            {
                existed.Item.Count += icon.Item.Count;
                existed.Item.IsPurchasedWithRealMoney = existed.Item.IsPurchasedWithRealMoney ||
                                                        icon.Item.IsPurchasedWithRealMoney;
                addedItems.Add(icon);
            }
            else
            {
                    cellHolder.icons.Add(icon);
                    m_holder.Add(icon.Item);
                    if (icon.Item.wearState != WearState.Player || (icon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
                    {
                        if (icon.Item.wearState == WearState.Player)
                        {
                            cellHolder.SetItemPosition(icon);
                            icon.Item.wearState = WearState.Player;
                        }
                        else
                        {
                            cellHolder.SetItemPosition(icon);
                        }
                    }
            }
        }

        if (onStack != null)
        {
            for (int i = 0; i < addedItems.Count; i++)
            {
                onStack(addedItems[i]);
            }
        }
        cellHolder.RecalculateWeight();
    }
    #endregion

}
