/*
 * Builds a trimmed game screen for trading, then checks buying, selling, stack splitting, refusals
 * and money shortages through the shop UI. Build wires UIManager to four cell holders, the action
 * pop-up, the item properties window, the how-many and notification pop-ups, and the shop window.
 * It also creates the player, the inventory and a trader, then adds the carried items to the
 * inventory. The tests open the shop with StartTrading and move icons either through Touch and the
 * pop-up buttons or through UIManager's move calls. They then press the deal button and check both
 * sides' money and where the icons ended up.
 */
using System.Collections.Generic;
using Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop and the item action pop-up: a trader opens the shop, the player's items go to the sale
/// side, icons are touched, the pop-up's buttons move them, and the deal is paid.
/// </summary>
public class TradingTests
{
    /// <summary>
    /// Holds the parts Build made so the tests can reach them. The four holders are the trader's
    /// stock, the buy list, the player's sellable items and the sale list, matching the WearState
    /// each one was made with.
    /// </summary>
    private class Shop
    {
        public UIManager ui;
        public NPC npc;
        public Player player;
        public ActionPopUp popup;
        public ItemProperties properties;
        public PopUpHowMany howMany;
        public PopUpNotification notification;
        public Window window;
        public CellHolder allBuy, forBuy, allSale, forSale;
        public ActionButton[] buttons;
    }

    /// <summary>
    /// Makes a child CellHolder named after the state and tags it with that state through
    /// holderWear.
    /// </summary>
    private static CellHolder Holder(Component parent, WearState state)
    {
        var holder = World.Child<CellHolder>(parent, state.ToString());
        holder.holderWear = state;
        return holder;
    }

    /// <summary>
    /// Makes a component of type T and, for each name given, a child Button assigned to the field
    /// of that name.
    /// </summary>
    private static T Window<T>(params string[] buttons) where T : Component
    {
        T window = World.Make<T>();
        foreach (string button in buttons)
        {
            World.Set(window, button, World.Child<Button>(window, button));
        }
        return window;
    }

    /// <summary>
    /// A scrap stack of count items at price each. With the default price of 5, selling 3 is
    /// expected to bring 15.
    /// </summary>
    private static GarbageItem Scrap(int count, float price = 5)
    {
        return new GarbageItem("GarbageItem", 1, "Scrap", "Worth a little to a trader.", 1, price, new ItemSize(1, 1), "Assets/Resources/Icons/Scrap.prefab", "Scrap", count, WearTypes.None, WearState.None);
    }

    /// <summary>
    /// The game screen's parts that trading touches, as the game scene holds them, with a trader
    /// selling the given stock and a player carrying the given items.
    /// </summary>
    private static Shop Build(List<BaseItem> stock, float npcMoney, int playerMoney, params BaseItem[] carried)
    {
        World.Fresh();
        PlayerSaveManager.Reload();
        var shop = new Shop();
        World.Make<AudioManager>().gameObject.SetActive(true);

        var stats = World.Make<StatStateHolder>();
        // Charisma is the only stat, with a single level costing one point.
        var charisma = new Stat();
        World.Set(charisma, "key", "charisma");
        World.Set(charisma, "pointsForLevel", new[] { 1 });
        World.Set(stats, "stats", new List<Stat> { charisma });
        stats.gameObject.SetActive(true);

        var equipment = Window<Equpment>("exitButton");
        foreach (string holder in new[] { "bodyHolder", "armorItemsHolder", "quickSelectHolder" })
        {
            World.Set(equipment, holder, World.Child<RectTransform>(equipment, holder));
        }
        World.Set(equipment, "armorText", World.Child<Text>(equipment, "armor"));
        // An empty array of the non-public nested ArmorFeatureView type, made by reflection
        // because the type can't be named here.
        World.Set(equipment, "armorFeatureView", System.Array.CreateInstance(typeof(Equpment).GetNestedType("ArmorFeatureView", System.Reflection.BindingFlags.NonPublic), 0));
        equipment.gameObject.SetActive(true);

        var bag = Window<DropBag>("takeAll");
        // The loot bag's screen is closed until a box opens it.
        var bagView = bag.GetComponent<CanvasGroup>();
        bagView.alpha = 0;
        bagView.interactable = false;
        bagView.blocksRaycasts = false;
        World.Set(bag, "cellHolder", Holder(bag, WearState.Bag));
        World.Set(bag, "weight", World.Child<Text>(bag, "weight"));
        bag.gameObject.SetActive(true);

        // The inventory shows money with a bare {0} format and starts with an empty item list. The
        // carried items are added only at the end of Build.
        var inventory = World.Make<Inventory>();
        var inventoryCells = Holder(inventory, WearState.Inventory);
        World.Set(inventory, "cellHolder", inventoryCells);
        World.Set(inventory, "money", World.Child<Text>(inventory, "money"));
        World.Set(inventory, "weight", World.Child<Text>(inventory, "weight"));
        World.Set(inventory, "moneyString", Program.Text("{0}"));
        World.Set(inventory, "m_holder", new List<BaseItem>());
        inventory.gameObject.SetActive(true);

        shop.player = World.Make<Player>();
        // Money is held as an EncryptedInteger, so the int is converted before it is assigned.
        World.Set(shop.player, "money", (EncryptedInteger)playerMoney);
        // The player gets its first-person parts, a camera child, its handlers and a weapon holder
        // before it is activated.
        foreach (System.Type part in new[] { typeof(FPInputMobile), typeof(FPPlayerEventHandler), typeof(FPController), typeof(FPPlayerDamageHandler) })
        {
            shop.player.gameObject.AddComponent(part);
        }
        World.Child<FPCamera>(shop.player, "camera");
        World.Set(shop.player, "energyHandler", new EnergyHandler());
        World.Set(shop.player, "weightHandler", new WeightHandler());
        World.Set(shop.player, "weaponHolder", World.Child<PlayerWeapon>(shop.player, "weapons"));
        shop.player.gameObject.SetActive(true);

        shop.npc = World.Make<NPC>();
        // The trader is set to trade, holds the given stock list as its items and is marked
        // loaded.
        World.Set(shop.npc, "canTrade", true);
        World.Set(shop.npc, "m_holder", stock);
        World.Set(shop.npc, "isLoaded", true);
        shop.npc.gameObject.SetActive(true);
        shop.npc.Money = npcMoney;

        shop.popup = Window<ActionPopUp>("close");
        // The pop-up's four action buttons each get an ActionButton and a label. Shown later finds
        // them by that label's text.
        shop.buttons = new ActionButton[4];
        string[] names = { "backpackButton", "reload", "shareButton", "throwButton" };
        for (int i = 0; i < names.Length; i++)
        {
            shop.buttons[i] = World.Child<Button>(shop.popup, names[i]).gameObject.AddComponent<ActionButton>();
            World.Set(shop.buttons[i], "label", World.Child<Text>(shop.buttons[i], "label"));
            World.Set(shop.popup, names[i], shop.buttons[i]);
        }
        var descriptions = new ActionPopUp.ButtonDescription[10];
        // Labels are placed by index in the description array. The tests look for the texts
        // Buy/Sell, at index 8, and Drop, at index 2.
        string[] labels = { "Equip", "Unload", "Drop", "", "Use", "", "Use", "Take", "Buy/Sell", "To the bag" };
        for (int i = 0; i < descriptions.Length; i++)
        {
            descriptions[i] = new ActionPopUp.ButtonDescription { name = Program.Text(labels[i]) };
        }
        World.Set(shop.popup, "buttonDescription", descriptions);

        shop.properties = Window<ItemProperties>("inspect", "close");
        foreach (string text in new[] { "itemName", "description", "weight", "price" })
        {
            World.Set(shop.properties, text, World.Child<Text>(shop.properties, text));
        }
        var line = World.Child<ItemPropertiesLine>(shop.properties, "line");
        foreach (string text in new[] { "text", "count" })
        {
            World.Set(line, text, World.Child<Text>(line, text));
        }
        World.Set(line, "skin", World.Child<Image>(line, "skin"));
        World.Set(shop.properties, "line", line);
        World.Set(shop.properties, "moneyString", Program.Text("Price: {0}"));
        World.Set(shop.properties, "weightString", Program.Text("Weight: {0}"));
        // There is one row description per Id name, with the name itself as the row's text. This
        // is why the helmet test finds rows such as armor=10.
        var rows = new ItemProperties.LineDescription[ItemProperties.Description.Id.Names.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = new ItemProperties.LineDescription { text = Program.Text(ItemProperties.Description.Id.Names[i]) };
        }
        var lineDescription = new ItemProperties.Description();
        World.Set(lineDescription, "description", rows);
        World.Set(shop.properties, "lineDescription", lineDescription);
        World.Set(shop.properties, "customDescriptions", new List<ItemProperties.CustomLineDescription>());

        shop.howMany = Window<PopUpHowMany>("confirmButton", "selectAllButton", "closeButton");
        World.Set(shop.howMany, "m_slider", World.Child<Slider>(shop.howMany, "slider"));
        World.Set(shop.howMany, "countLabel", World.Child<Text>(shop.howMany, "count"));
        World.Set(shop.howMany, "background", World.Child<RectTransform>(shop.howMany, "background"));

        shop.notification = Window<PopUpNotification>("confirm", "close");
        World.Set(shop.notification, "body", World.Child<Text>(shop.notification, "body"));
        World.Set(shop.notification, "notEnoughMoneyString", Program.Text("Not enough money"));

        shop.window = Window<Window>("dealButton", "closeButton");
        World.Set(shop.window, "buyPrice", World.Child<Text>(shop.window, "buy"));
        World.Set(shop.window, "sellPrice", World.Child<Text>(shop.window, "sell"));

        shop.ui = World.Make<UIManager>();
        shop.allBuy = Holder(shop.ui, WearState.AllBuyItems);
        shop.forBuy = Holder(shop.ui, WearState.ItemsForBuy);
        shop.allSale = Holder(shop.ui, WearState.AllSaleItems);
        shop.forSale = Holder(shop.ui, WearState.ItemsForSale);
        World.Set(shop.ui, "allBuyItems", shop.allBuy);
        World.Set(shop.ui, "itemsForBuy", shop.forBuy);
        World.Set(shop.ui, "allSaleItems", shop.allSale);
        World.Set(shop.ui, "itemsForSale", shop.forSale);
        World.Set(shop.ui, "actionPopUp", shop.popup);
        World.Set(shop.ui, "itemProperties", shop.properties);
        World.Set(shop.ui, "popUpHowMany", shop.howMany);
        World.Set(shop.ui, "shopWindow", shop.window);
        World.Set(shop.ui, "message", World.Child<Text>(shop.ui, "message"));

        // Every window and the UI manager are activated together and given one frame. The carried
        // items' icons are created only after that frame.
        foreach (Component window in new Component[] { shop.popup, shop.properties, shop.howMany, shop.notification, shop.window, shop.ui })
        {
            window.gameObject.SetActive(true);
        }
        Host.Frame();
        foreach (BaseItem item in carried)
        {
            inventory.CreateIcon(item);
        }
        return shop;
    }

    /// <summary>
    /// A finger on the icon and off it again, with no drag between.
    /// </summary>
    private static void Touch(IconItem icon)
    {
        // The same event data goes to down and to up, and a frame follows so the pop-up and
        // properties window can react.
        var data = new PointerEventData(EventSystem.current);
        icon.OnPointerDown(data);
        ((IPointerUpHandler)icon).OnPointerUp(data);
        Host.Frame();
    }

    /// <summary>
    /// Returns the first active pop-up button whose label matches the text, or null when none does.
    /// A null result is how a missing action is checked.
    /// </summary>
    private static ActionButton Shown(Shop shop, string label)
    {
        return System.Array.Find(shop.buttons, b => b.gameObject.activeSelf && World.Get<Text>(b, "label").text == label);
    }

    [Fact]
    public void UsingATraderWhoDoesNotTradeLeavesTheInputFree()
    {
        Shop shop = Build(new List<BaseItem>(), npcMoney: 100, playerMoney: 50);
        // canTrade is cleared after Build, so using the trader must leave input unfrozen.
        World.Set(shop.npc, "canTrade", false);

        shop.npc.OnUse(shop.player, true);
        Assert.False(EventManager.Instance.IsInputFreezed);
    }

    [Fact]
    public void BuyingFromATraderThroughTheActionPopUpAndTheDeal()
    {
        // A single scrap priced at 10 sells to the player for 11. The properties show Price: 11
        // and the buy total reads 11. After the deal the player's 50 drops to 39 and the trader's
        // 100 rises to 111.
        Shop shop = Build(new List<BaseItem> { Scrap(1, 10) }, npcMoney: 100, playerMoney: 50);

        shop.npc.StartTrading();
        Host.Frame();
        Assert.True(shop.ui.ShopActive);
        IconItem goods = shop.allBuy.icons[0];

        Touch(goods);
        Assert.Equal("Scrap", World.Get<Text>(shop.properties, "itemName").text);
        Assert.Equal("Price: 11", World.Get<Text>(shop.properties, "price").text);
        Shown(shop, "Buy/Sell").GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        Assert.Equal(WearState.ItemsForBuy, goods.Item.wearState);
        Assert.Equal("11", World.Get<Text>(shop.window, "buyPrice").text);

        World.Get<Button>(shop.window, "dealButton").onClick.Invoke();
        Host.Frame();

        Assert.Equal(39, shop.player.Money);
        // The trader's money is compared to three decimal places.
        Assert.Equal(111, shop.npc.Money, 3);
        // The bought icon moves to the player's sale side and belongs to the player. Once the shop
        // is closed, it is in the inventory.
        Assert.Contains(goods, shop.allSale.icons);
        Assert.True(goods.Item.IsOwnedByPlayer);

        World.Get<Button>(shop.window, "closeButton").onClick.Invoke();
        Host.Frame();
        Assert.False(shop.ui.ShopActive);
        Assert.True(Inventory.Instance.HasItem(goods.Item));
    }

    [Fact]
    public void SellingPartOfAStackAsksHowManyAndTheTraderPays()
    {
        // Five scrap at 5 each. The slider picks 3, which leaves 2 on the player's side and a new
        // stack of 3 on the sale list.
        Shop shop = Build(new List<BaseItem>(), npcMoney: 100, playerMoney: 0, Scrap(5));
        shop.npc.StartTrading();
        Host.Frame();
        IconItem scrap = shop.allSale.icons[0];

        Touch(scrap);
        Shown(shop, "Buy/Sell").GetComponent<Button>().onClick.Invoke();
        World.Get<Slider>(shop.howMany, "m_slider").value = 3;
        World.Get<Button>(shop.howMany, "confirmButton").onClick.Invoke();
        Host.Frame();
        Assert.Equal(2, scrap.Item.Count);
        Assert.Equal(3, shop.forSale.icons[0].Item.Count);

        World.Get<Button>(shop.window, "dealButton").onClick.Invoke();
        Host.Frame();

        // 3 × 5 = 15 moves from the trader's 100 to the player, leaving the trader 85, and the
        // sold 3 join the trader's stock.
        Assert.Equal(15, shop.player.Money);
        Assert.Equal(85, shop.npc.Money);
        Assert.Empty(shop.forSale.icons);
        Assert.Equal(3, shop.allBuy.icons[0].Item.Count);
    }

    [Fact]
    public void EquippingAStackListedForSaleTakesAllOfItOffTheList()
    {
        // Three batteries that can go to quick select. All three are listed for sale before they
        // are equipped.
        var batteries = new BatteryItem("BatteryItem", 1, "Battery", "", 0.1f, 15, new ItemSize(1, 1), "Assets/Resources/Icons/Battery.prefab", "Battery", 3, 100, WearTypes.QuickSelect, WearState.None);
        Shop shop = Build(new List<BaseItem>(), npcMoney: 100, playerMoney: 0, batteries);
        shop.npc.StartTrading();
        Host.Frame();
        shop.ui.MoveForSell(shop.allSale.icons[0], 3);

        // Equipping from the sale list must take the whole stack off it and leave the how-many
        // pop-up closed.
        ItemActions.Equip(shop.forSale.icons[0]);
        Host.Frames(5);

        Assert.Empty(shop.forSale.icons);
        Assert.False(shop.howMany.isActive);
    }

    [Fact]
    public void ATraderWhoWouldNotBuyAnItemOffersNoSale()
    {
        Shop shop = Build(new List<BaseItem>(), npcMoney: 100, playerMoney: 0, Scrap(1));
        // The trader only accepts FoodItem, so scrap can't be offered. No Buy/Sell button shows,
        // and a direct MoveForSale leaves the item where it was.
        World.Set(shop.npc, "allowedTypes", new List<string> { "FoodItem" });
        shop.npc.StartTrading();
        Host.Frame();
        IconItem scrap = shop.allSale.icons[0];

        Touch(scrap);
        ItemActions.MoveForSale(scrap);
        Host.Frame();

        Assert.Null(Shown(shop, "Buy/Sell"));
        Assert.Equal(WearState.AllSaleItems, scrap.Item.wearState);
        Assert.Empty(shop.forSale.icons);
    }

    [Fact]
    public void BuyingWithTooLittleMoneyShowsTheNoticeAndKeepsTheGoods()
    {
        // Scrap priced at 10 costs 11 to buy, which is more than the player's 10. The deal shows
        // the notice and nothing changes hands.
        Shop shop = Build(new List<BaseItem> { Scrap(1, 10) }, npcMoney: 100, playerMoney: 10);
        shop.npc.StartTrading();
        Host.Frame();
        IconItem goods = shop.allBuy.icons[0];
        shop.ui.MoveForBuy(goods, 1);

        World.Get<Button>(shop.window, "dealButton").onClick.Invoke();
        Host.Frame();

        Assert.True(shop.notification.isActive);
        Assert.Equal("Not enough money", World.Get<Text>(shop.notification, "body").text);
        Assert.Equal(10, shop.player.Money);
        Assert.Equal(100, shop.npc.Money);
        Assert.Equal(WearState.ItemsForBuy, goods.Item.wearState);
    }

    [Fact]
    public void ATraderShortOfMoneyAsksBeforeBuyingForWhatItHas()
    {
        // The trader holds 3 but the scrap is worth 5, so the deal first asks through PopUpSell
        // whether to sell for 3. Money moves only after confirm, leaving the player 3 and the
        // trader 0.
        Shop shop = Build(new List<BaseItem>(), npcMoney: 3, playerMoney: 0, Scrap(1));
        // The PopUpSell window is built only in this test.
        var sell = Window<PopUpSell>("confirm", "discard", "close");
        World.Set(sell, "body", World.Child<Text>(sell, "body"));
        World.Set(sell, "background", World.Child<RectTransform>(sell, "background"));
        World.Set(sell, "sellText", Program.Text("The trader has only {0}. Sell for it?"));
        sell.gameObject.SetActive(true);
        shop.npc.StartTrading();
        Host.Frame();
        shop.ui.MoveForSell(shop.allSale.icons[0], 1);

        World.Get<Button>(shop.window, "dealButton").onClick.Invoke();
        Host.Frame();
        Assert.Equal("The trader has only 3. Sell for it?", World.Get<Text>(sell, "body").text);
        Assert.Equal(0, shop.player.Money);

        World.Get<Button>(sell, "confirm").onClick.Invoke();
        Host.Frame();
        Assert.Equal(3, shop.player.Money);
        Assert.Equal(0, shop.npc.Money);
    }

    [Fact]
    public void TouchingAnInventoryItemListsItsStatsAndOffersItsActions()
    {
        // A 2 by 2 helmet with armor 10 and a chemical feature of 5. These two values are expected
        // to appear as rows in the properties window.
        var helmet = new ArmorItem("ArmorItem", 1, "Helmet", "A steel helmet.", 1.5f, 200, new ItemSize(2, 2), "Assets/Resources/Icons/Helmet.prefab", "Helmet", 10, WearTypes.Head, WearState.None, new ArmorFeature(ArmorFeature.TYPE.Chemical, 5));
        Shop shop = Build(new List<BaseItem>(), npcMoney: 0, playerMoney: 0, helmet);
        // No shop is open, so the icon is taken from the inventory's own holder.
        IconItem icon = World.Get<CellHolder>(Inventory.Instance, "cellHolder").icons[0];

        Touch(icon);

        var rows = new List<string>();
        foreach (ItemPropertiesLine row in shop.properties.GetComponentsInChildren<ItemPropertiesLine>())
        {
            rows.Add(World.Get<Text>(row, "text").text + "=" + World.Get<Text>(row, "count").text);
        }
        Assert.Contains("armor=10", rows);
        Assert.Contains("chemical=5", rows);
        Assert.True(shop.popup.isActive);
        // Outside a shop, Drop is the only action shown for the helmet.
        Assert.Equal(new[] { "Drop" }, System.Array.ConvertAll(System.Array.FindAll(shop.buttons, b => b.gameObject.activeSelf), b => World.Get<Text>(b, "label").text));

        Shown(shop, "Drop").GetComponent<Button>().onClick.Invoke();
        Host.Frame();

        // Dropping removes the helmet from the inventory and closes both the pop-up and the
        // properties window.
        Assert.False(Inventory.Instance.HasItem(helmet));
        Assert.False(shop.popup.isActive);
        Assert.False(shop.properties.isActive);
    }
}
