using System;
using System.Collections.Generic;
using Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen's windows in one place: the HUD and its options buttons, messages, the item
/// action pop-up and properties window, the how-many pop-up, binoculars, the weapon skin, and the
/// shop. While the shop is open the player's inventory icons live in the shop's sale lists and go
/// back to the inventory when it closes; the trader's stock likewise goes back to the trader.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    [Serializable]
    public class ItemColors
    {
        public Color AllowedItemColor = Color.green;
        public Color UnallowedItemColor = Color.red;
    }

    [Header("HUD")]
    [SerializeField]
    private CanvasGroup hud;
    [SerializeField]
    private GameUI gameUI;
    [SerializeField]
    private OptionsWindow optionsWindow;
    [SerializeField]
    private Text message;
    [SerializeField]
    private Image weaponSkin;
    [SerializeField]
    private Text ammoCount;
    [SerializeField]
    private Binoculars binoculars;
    [SerializeField]
    private bool simulateTouchWithMouse;
    [SerializeField]
    private ItemColors colors = new ItemColors();

    [Header("Items")]
    [SerializeField]
    private ActionPopUp actionPopUp;
    [SerializeField]
    private ItemProperties itemProperties;
    [SerializeField]
    private PopUpHowMany popUpHowMany;

    [Header("Shop")]
    [SerializeField]
    private Window shopWindow;
    [SerializeField]
    private CellHolder allBuyItems;
    [SerializeField]
    private CellHolder itemsForBuy;
    [SerializeField]
    private CellHolder allSaleItems;
    [SerializeField]
    private CellHolder itemsForSale;

    /// <summary>
    /// True when the options menu opens, false when it closes.
    /// </summary>
    public event Action<bool> OnOpenOptionsMenu;

    public Binoculars Binoculars => binoculars;

    public ItemColors Colors => colors;

    public bool SimulateTouchWithMouse => simulateTouchWithMouse;

    public bool IsSplashScreenActive { get; private set; }

    public bool ShopActive { get; private set; }

    public NPC CurrentShopNPC { get; private set; }

    public bool IsVisible
    {
        get { return hud == null || hud.alpha > 0f; }
        set
        {
            if (hud == null)
            {
                return;
            }
            hud.alpha = value ? 1f : 0f;
            hud.interactable = value;
            hud.blocksRaycasts = value;
        }
    }

    private void Start()
    {
        if (gameUI != null)
        {
            gameUI.openOptions.onClick.AddListener(OpenOptionsMenu);
            gameUI.closeOptions.onClick.AddListener(CloseOptionsMenu);
            gameUI.buttonsSettings.onClick.AddListener(gameUI.ChangeMode);
        }
    }

    private void OnEnable()
    {
        EventManager.Instance.OnLevelSplashScreenStateChanged += OnSplashScreenStateChanged;
        EventManager.Instance.OnAmmoChanged += OnAmmoChanged;
    }

    private void OnDisable()
    {
        EventManager.Instance.OnLevelSplashScreenStateChanged -= OnSplashScreenStateChanged;
        EventManager.Instance.OnAmmoChanged -= OnAmmoChanged;
    }

    /// <summary>
    /// Each frame the HUD asks what the player looks at (EventManager.GetLookItem, set by the
    /// player) and tells the interaction prompt and the crosshair.
    /// </summary>
    private void LateUpdate()
    {
        EventManager events = EventManager.Instance;
        if (events.GetLookItem != null && events.OnGetInteractionObject != null)
        {
            events.OnGetInteractionObject(events.GetLookItem());
        }
    }

    private void OnSplashScreenStateChanged(bool state)
    {
        IsSplashScreenActive = state;
    }

    #region HUD

    private void OpenOptionsMenu()
    {
        if (OnOpenOptionsMenu != null)
        {
            OnOpenOptionsMenu(true);
        }
        gameUI.SetTopBar(GameUI.TopBarState.Options);
        if (optionsWindow != null)
        {
            optionsWindow.TryEnable();
        }
    }

    private void CloseOptionsMenu()
    {
        if (OnOpenOptionsMenu != null)
        {
            OnOpenOptionsMenu(false);
        }
        gameUI.SetTopBar(GameUI.TopBarState.Default);
        if (optionsWindow != null)
        {
            optionsWindow.Disable();
        }
    }

    public void ShowText(string text)
    {
        if (message != null)
        {
            message.text = text;
        }
    }

    public void ShowText(LocalizedStringBundle text)
    {
        ShowText((string)text);
    }

    public void UpdateWeaponSkin(Sprite sprite, Weapon weapon)
    {
        weaponSkin.sprite = sprite;
        weaponSkin.enabled = sprite != null;
        OnHideWeapon(weapon.InHideState, weapon);
    }

    /// <summary>
    /// A hidden weapon keeps its skin, dimmed, and shows no ammo.
    /// </summary>
    public void OnHideWeapon(bool hidden, Weapon weapon)
    {
        Color color = weaponSkin.color;
        color.a = hidden ? 0.5f : 1f;
        weaponSkin.color = color;
        ammoCount.enabled = !hidden;
    }

    public void HideWeaponSkin()
    {
        weaponSkin.enabled = false;
    }

    public void HideAmmoCount()
    {
        ammoCount.enabled = false;
    }

    private void OnAmmoChanged(int current, int newValue)
    {
        ammoCount.text = current.ToString();
    }

    public void OnBinocularsOn()
    {
        binoculars.Open();
        weaponSkin.enabled = false;
        ammoCount.enabled = false;
    }

    /// <summary>
    /// The skin and the ammo come back only when the weapon is shown again.
    /// </summary>
    public void OnBinocularsOff(bool showWeaponSkin, bool showAmmoCount)
    {
        binoculars.Close();
        if (showWeaponSkin)
        {
            weaponSkin.enabled = weaponSkin.sprite != null;
        }
        if (showAmmoCount)
        {
            ammoCount.enabled = true;
        }
    }

    #endregion

    #region Items

    public void OnItemClick(IconItem icon)
    {
        actionPopUp.ShowActions(icon);
        SetItemBacklight(icon);
    }

    public void OnItemInEqupmentFrameClick(IconItem icon)
    {
        actionPopUp.ShowEqupmentFrameActions(icon);
    }

    public void CloseActionsPopup()
    {
        if (actionPopUp != null && actionPopUp.isActive)
        {
            actionPopUp.Close();
        }
    }

    public void ShowPropertiesWindow(BaseItem item, Action onClose)
    {
        itemProperties.Show(item, onClose);
    }

    public void HidePropertiesWindow()
    {
        if (itemProperties.isActive)
        {
            itemProperties.Close();
        }
    }

    public void ShowSelectWindow(PopUpHowMany.Response response, IconItem item, int maxCount, Action onAnyButtonClick, Action onAllItemsMoved)
    {
        popUpHowMany.Open(response, item, maxCount, onAnyButtonClick, onAllItemsMoved);
    }

    /// <summary>
    /// Highlights the icon in the list that holds it; a weapon also lights its ammo, ammo the
    /// weapons it fits (ItemActions.DisableBacklight clears them).
    /// </summary>
    public void SetItemBacklight(IconItem icon)
    {
        switch (icon.Item.wearState)
        {
            case WearState.Player:
                if ((icon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
                {
                    Inventory.Instance.ChangeItemBacklight(icon, true);
                }
                break;
            case WearState.Inventory:
                if (ShopActive)
                {
                    allSaleItems.ChangeItemBacklight(icon, true);
                }
                else
                {
                    Inventory.Instance.ChangeItemBacklight(icon, true);
                }
                break;
            case WearState.Bag:
                DropBag.Instance.ChangeItemBacklight(icon, true);
                break;
            case WearState.AllBuyItems:
            case WearState.ItemsForBuy:
            case WearState.AllSaleItems:
            case WearState.ItemsForSale:
                HolderOf(icon).ChangeItemBacklight(icon, true);
                break;
        }
        if (icon.Item is WeaponItem)
        {
            EventManager.Instance.ItemBacklight((icon.Item as WeaponItem).Ammo, true);
        }
        if (icon.Item is AmmoItem)
        {
            EventManager.Instance.HighllightWeaponForAmmo(icon.Item as AmmoItem, true);
        }
    }

    public void OnEqupmentExitClick()
    {
        CloseActionsPopup();
        if (ShopActive)
        {
            CloseShop();
        }
        if (DropBag.Instance.isActive)
        {
            DropBag.Instance.SetActive(false);
        }
        Inventory.Instance.SetActive(false);
        Equpment.Instance.SetActive(false);
    }

    #endregion

    #region Shop

    /// <summary>
    /// Opens the shop with npc's stock on the buy side and the player's inventory on the sale
    /// side. Does nothing while a shop is already open.
    /// </summary>
    public void ShowShop(NPC npc)
    {
        if (ShopActive)
        {
            return;
        }
        CurrentShopNPC = npc;
        ShopActive = true;
        foreach (BaseItem item in npc.GetItems())
        {
            allBuyItems.CreateItem(item, false);
        }
        foreach (IconItem icon in Inventory.Instance.GetIcons(true))
        {
            TakePlayerIcon(icon);
        }
        Equpment.Instance.SetActive(true);
        shopWindow.SetActive(true);
        UpdatePrices();
        EventManager.Instance.LockInput(this);
        EventManager.Instance.RefreshIconsHighlight(npc);
    }

    /// <summary>
    /// Worn items stay in their equipment frames and are only listed; quick-select ones are also
    /// placed in the grid, as the inventory does.
    /// </summary>
    private void TakePlayerIcon(IconItem icon)
    {
        if (icon.Item.wearState != WearState.Player)
        {
            allSaleItems.icons.Add(icon);
            allSaleItems.SetItemPosition(icon);
            return;
        }
        allSaleItems.icons.Add(icon);
        if ((icon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
        {
            allSaleItems.SetItemPosition(icon);
            icon.Item.wearState = WearState.Player;
        }
    }

    public void CloseShop()
    {
        if (!ShopActive)
        {
            return;
        }
        CloseActionsPopup();
        NPC npc = CurrentShopNPC;
        foreach (CellHolder holder in new[] { allBuyItems, itemsForBuy })
        {
            holder.icons.RemoveAll(x => x == null);
            foreach (IconItem icon in holder.icons)
            {
                npc.AddItem(icon.Item);
            }
            holder.DestroyItems();
        }
        var playerIcons = new List<IconItem>();
        foreach (CellHolder holder in new[] { allSaleItems, itemsForSale })
        {
            holder.icons.RemoveAll(x => x == null);
            playerIcons.AddRange(holder.icons);
            holder.Clear();
        }
        Inventory.Instance.AddIcons(playerIcons, icon => Destroy(icon.gameObject));
        ShopActive = false;
        shopWindow.SetActive(false);
        EventManager.Instance.UnlockInput(this);
        EventManager.Instance.CloseShop();
        CurrentShopNPC = null;
    }

    public void MoveForBuy(IconItem icon, int count)
    {
        Move(icon, count, allBuyItems, itemsForBuy);
    }

    public void RemoveFromBuy(IconItem icon, int count)
    {
        Move(icon, count, itemsForBuy, allBuyItems);
    }

    public void MoveForSell(IconItem icon, int count)
    {
        Move(icon, count, allSaleItems, itemsForSale);
    }

    public void RemoveFromSell(IconItem icon, int count)
    {
        Move(icon, count, itemsForSale, allSaleItems);
    }

    /// <summary>
    /// Part of a stack moves as a copy and the rest stays; a whole stack or a single item moves
    /// its own icon (and joins a stack of the same item there).
    /// </summary>
    private void Move(IconItem icon, int count, CellHolder from, CellHolder to)
    {
        if (icon.Item.IsStackable && count < icon.Item.Count)
        {
            icon.Item.Count -= count;
            from.RecalculateWeight();
            to.CreateItem(icon.Item.Copy(count), false);
        }
        else
        {
            bool placed = icon.Item.wearState == from.holderWear;
            if (from.icons.Remove(icon) && placed)
            {
                from.RemoveIcon(icon, false);
            }
            to.AddIcon(icon, count, false);
        }
        UpdatePrices();
    }

    /// <summary>
    /// An item taken off in the shop goes to the player's side.
    /// </summary>
    public void AddForSale(IconItem icon)
    {
        if (!allSaleItems.icons.Contains(icon))
        {
            allSaleItems.icons.Add(icon);
        }
        allSaleItems.SetItemPosition(icon);
    }

    /// <summary>
    /// A new item of the player's while the shop is open.
    /// </summary>
    public void CreateItem(BaseItem item)
    {
        allSaleItems.CreateItem(item, false);
    }

    public void CreateSellIcon(AmmoItem ammo)
    {
        allSaleItems.CreateItem(ammo, false);
    }

    public void UpdateSellItemPosition(IconItem icon)
    {
        if (!itemsForSale.icons.Contains(icon))
        {
            itemsForSale.icons.Add(icon);
        }
        itemsForSale.SetItemPosition(icon);
        UpdatePrices();
    }

    public void RemoveEmptyItem(IconItem icon)
    {
        HolderOf(icon).DeleteIcon(icon);
        UpdatePrices();
    }

    public void DisableShopBacklight(IconItem icon)
    {
        HolderOf(icon).ChangeItemBacklight(icon, false);
    }

    /// <summary>
    /// Adds the player's items on both sale lists, for checks that look at the whole inventory.
    /// </summary>
    public void FillPlayerShopItems(List<BaseItem> items)
    {
        allSaleItems.FillItems(items);
        itemsForSale.FillItems(items);
    }

    private CellHolder HolderOf(IconItem icon)
    {
        switch (icon.Item.wearState)
        {
            case WearState.AllBuyItems:
                return allBuyItems;
            case WearState.ItemsForBuy:
                return itemsForBuy;
            case WearState.ItemsForSale:
                return itemsForSale;
            default:
                return allSaleItems;
        }
    }

    private static float Sum(CellHolder holder)
    {
        float sum = 0f;
        holder.icons.RemoveAll(x => x == null);
        foreach (IconItem icon in holder.icons)
        {
            sum += icon.Item.ScaledPrice;
        }
        return sum;
    }

    private void UpdatePrices()
    {
        shopWindow.UpdatePrices(Sum(itemsForBuy), Sum(itemsForSale));
    }

    /// <summary>
    /// The deal button. When the trader has less money than the sale is worth, the player is
    /// asked (PopUpSell) whether to sell for what the trader has.
    /// </summary>
    public void Deal()
    {
        float sellPrice = Sum(itemsForSale);
        if (itemsForSale.icons.Count > 0 && CurrentShopNPC.Money < sellPrice)
        {
            EventManager.Instance.TryForceSell(() => CompleteDeal(CurrentShopNPC.Money), CurrentShopNPC.Money);
            return;
        }
        CompleteDeal(sellPrice);
    }

    /// <summary>
    /// The sale is paid by the trader first, then the purchase by the player; a purchase the
    /// player can't pay stays on the list and the not-enough-money message shows.
    /// </summary>
    private void CompleteDeal(float sellPrice)
    {
        if (itemsForSale.icons.Count > 0)
        {
            if (!Window.Pay(this, Window.Type.Sell, sellPrice))
            {
                return;
            }
            Player.Instance.Money += (int)sellPrice;
            foreach (IconItem icon in new List<IconItem>(itemsForSale.icons))
            {
                Move(icon, icon.Item.Count, itemsForSale, allBuyItems);
            }
        }
        if (itemsForBuy.icons.Count > 0)
        {
            float buyPrice = Sum(itemsForBuy);
            if (!Window.Pay(this, Window.Type.Buy, buyPrice))
            {
                EventManager.Instance.ShowNotEnoughMoneyMessage();
                return;
            }
            CurrentShopNPC.Money += buyPrice;
            foreach (IconItem icon in new List<IconItem>(itemsForBuy.icons))
            {
                Move(icon, icon.Item.Count, itemsForBuy, allSaleItems);
            }
        }
        UpdatePrices();
        EventManager.Instance.RefreshIconsHighlight(CurrentShopNPC);
    }

    #endregion
}
