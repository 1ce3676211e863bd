/*
 * Exercises the item layer end to end through xUnit facts: the item database, inventory, boxes and
 * locks, equipment, pickups, weapons and save slots. Most tests start from StartDatabase or
 * Backpack. Both make a fresh World, write the shipped Data.db into its data path, start
 * ItemDatabase and run a few frames; Backpack also builds the persistent player objects, so
 * Inventory.Instance holds the player's starting items. StartGame drives the start screen and
 * returns the main menu. The save tests call it twice, once fresh and once as a new session on the
 * same folders, and check what the second session gets back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Items, the item database, inventory, loot, pickups and save slots.</summary>
public class ItemsTests
{
    /// <summary>A fresh world whose data path holds the shipped Data.db, with ItemDatabase started.</summary>
    private static ItemDatabase StartDatabase()
    {
        // Fresh comes first so the test gets its own folders, and the save manager is reloaded
        // after it so it works against those folders.
        World.Fresh();
        PlayerSaveManager.Reload();
        // The shipped database must be on disk before ItemDatabase starts, since
        // DatabaseStartCopiesTheShippedItemsAndReadsEveryTable expects it to be copied into the
        // persistent folder at start.
        ItemDatabaseFile.Make(World.DataPath);
        ItemDatabase database = World.Make<ItemDatabase>();
        // Kept across scene loads, so tests that load the first level still find
        // ItemDatabase.Instance afterwards.
        Object.DontDestroyOnLoad(database.gameObject);
        database.gameObject.SetActive(true);
        // Three frames give the activated component time to start before callers query it;
        // StartGame polls Ready instead of counting frames.
        Host.Frames(3);
        return database;
    }

    /// <summary>
    /// Sets the private id and key fields of a new IDKeyPair by name; StorehouseBox passes id 100,
    /// the id whose shipped contents SQLite.Instance.GetItems(100) returns.
    /// </summary>
    private static IDKeyPair Key(int id, string key)
    {
        IDKeyPair pair = ScriptableObject.CreateInstance<IDKeyPair>();
        World.Set(pair, "id", id);
        World.Set(pair, "key", key);
        return pair;
    }


    /// <summary>The start booted (fresh: in new folders, otherwise a new session on the same ones) and
    /// its main menu opened by the start screen's New game (fresh) or Resume game button.</summary>
    internal static MainMenuController StartGame(bool fresh)
    {
        // A fresh start boots in new folders. A resumed one boots Program on the existing
        // persistent and data paths, which is how the second half of a save test sees the files
        // the first half wrote.
        if (fresh)
            World.Boot();
        else
        {
            Program.Boot(World.PersistentDataPath, World.DataPath);
            Host.Frame();
        }
        PlayerSaveManager.Reload();
        // The start screen's buttons are pressed only after the item database reports Ready,
        // however many frames that takes.
        while (!ItemDatabase.Instance.Ready)
            Host.Frame();
        StartScreen screen = Object.FindObjectOfType<StartScreen>();
        // The private button field is read by name and its onClick invoked, as a tap would, so the
        // start screen's own handler runs.
        World.Get<UnityEngine.UI.Button>(screen, fresh ? "newGame" : "resumeGame").onClick.Invoke();
        Host.Frames(3);
        return Object.FindObjectOfType<MainMenuController>();
    }

    /// <summary>From the start: its start screen's New game, then the main menu's New game button;
    /// then a new session's Continue button.</summary>
    [Fact]
    public void ANewGameIsSavedIntoTheAutosaveSlotAndResumedInANewSession()
    {
        // The first session plays a new game into the first level and checks the autosave. It then
        // changes the world, removing the Battery and moving the player, and saves through a save
        // point, so the second session can show that the changes came back.
        StartGame(true).transform.Find("New game").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // 100 frames leave room for the scene load and the autosave before anything is checked.
        Host.Frames(100);

        Assert.Equal(Program.FirstLevelScene, SceneManager.GetActiveScene().name);
        Assert.Equal(Object.FindObjectOfType<PlayerStartPoint>().transform.position, Player.Instance.transform.position);
        Assert.Equal(new[] { "Battery", "Canned meat", "Rusty key" }, Object.FindObjectsOfType<PickUpItem>().Select(x => x.Item.Name).OrderBy(x => x));
        Assert.True(PlayerSaveManager.HasSave(SaveInfo.DefaultName));
        // Slot 0 is the DefaultName slot per SlotsHaveTheirOwnSaveNames, so the new game must
        // leave a database file at GetDatabasePath(0).
        Assert.True(File.Exists(ItemDatabase.GetDatabasePath(0)));
        // The save's date must be within a minute of now, which rules out a date left from an
        // earlier run.
        Assert.True((System.DateTime.Now - PlayerSaveManager.GetSaveDateTime(SaveInfo.DefaultName)).TotalMinutes < 1);
        // No logged line may start with Error or Exception during the new game.
        Assert.DoesNotContain(Debug.Logged, x => x.StartsWith("Error") || x.StartsWith("Exception"));
        // Destroy takes effect at the end of the frame, so a frame is run before the save point is
        // used.
        Object.Destroy(Object.FindObjectsOfType<PickUpItem>().First(x => x.Item.Name == "Battery").gameObject);
        Player.Instance.transform.position = new Vector3(4, 0, 4);
        Host.Frame();
        // A bare SaveButton serves as the save point; its OnUse with the player writes the save
        // that Continue later loads, and five frames let the write finish.
        SaveButton saveButton = new GameObject("Save point").AddComponent<SaveButton>();
        saveButton.OnUse(Player.Instance);
        Host.Frames(5);

        // Continue in the new session's menu must load the save point's save: the destroyed
        // Battery stays gone and the player stands at (4, 0, 4), not at the start point.
        World.Get<UnityEngine.UI.Button>(StartGame(false), "continueButton").onClick.Invoke();
        Host.Frames(400);

        Assert.Equal(Program.FirstLevelScene, SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(4, 0, 4), Player.Instance.transform.position);
        Assert.Equal(new[] { "Canned meat", "Rusty key" }, Object.FindObjectsOfType<PickUpItem>().Select(x => x.Item.Name).OrderBy(x => x));
        // The saved playerLocation entry is a Transfer whose scene must be the first level.
        Transfer point = PlayerSaveManager.LoadSave<Transfer>("playerLocation");
        Assert.Equal(Program.FirstLevelScene, point.Scene.SceneName);
        // After a save, slot 0 must have a sprite.
        Assert.NotNull(PlayerSaveManager.GetSpriteForSave(0));
    }


    /// <summary>
    /// Slot 2 is saved with the player at (4, 0, 4) and every pickup present. Both are then changed
    /// and saved again through a save point, and resuming slot 2 must bring back the slot-2 state,
    /// not the later one.
    /// </summary>
    [Fact]
    public void ResumingASlotLoadsThatSlotsGameBack()
    {
        MainMenuController menu = StartGame(true);
        menu.OnNewGameClick();
        Host.Frames(100);
        Player.Instance.transform.position = new Vector3(4, 0, 4);
        // SaveGame(2) writes the numbered slot directly. The save point's save afterwards must not
        // overwrite it, or the Battery and position checks below would fail.
        ApplicationManager.Instance.SaveGame(2);
        Host.Frames(5);
        Object.Destroy(Object.FindObjectsOfType<PickUpItem>().First(x => x.Item.Name == "Battery").gameObject);
        Player.Instance.transform.position = new Vector3(7, 0, 7);
        Host.Frame();
        new GameObject("Save point").AddComponent<SaveButton>().OnUse(Player.Instance);
        Host.Frames(5);

        menu = StartGame(false);
        menu.OnResumeGameClick(2);
        Host.Frames(400);

        Assert.Contains("Battery", Object.FindObjectsOfType<PickUpItem>().Select(x => x.Item.Name));
        Assert.Equal(new Vector3(4, 0, 4), Player.Instance.transform.position);
    }

    /// <summary>
    /// Wraps a single English string into the bundle type that the Lock's onSuccessMessage field
    /// holds.
    /// </summary>
    private static Localization.LocalizedStringBundle Text(string format)
    {
        return new Localization.LocalizedStringBundle(new[] { new Localization.LocalizedString(format, SystemLanguage.English) });
    }

    /// <summary>The backpack over a started item database, its items loaded.</summary>
    private static Inventory Backpack()
    {
        // RegisterResources and Persistent build the player-side objects over the started
        // database; five frames let the inventory load the player's items before
        // Inventory.Instance is returned.
        StartDatabase();
        Program.RegisterResources();
        Program.Persistent();
        Host.Frames(5);
        return Inventory.Instance;
    }

    [Fact]
    public void TheInventoryLoadsThePlayersItemsAndStacksAPickedUpItem()
    {
        // The starting bag holds Pistol, Ammo 9x19, Bread and Bandage in that order, and Weight
        // must equal the sum of TotalWeight after every change below.
        Inventory inventory = Backpack();
        Assert.Equal(new[] { "Pistol", "Ammo 9x19", "Bread", "Bandage" }, inventory.Items.Select(x => x.Name));
        Assert.Equal(inventory.Items.Sum(x => x.TotalWeight), inventory.Weight, 3);

        // A 30-round ammo row is copied and cut to 10, so the pickup joins the existing stack. The
        // bag's 30 plus 10 gives the asserted 40, and the icon count stays at 4 because no new
        // icon is made.
        BaseItem ammo = SQLite.GetAllItems().Find(x => x.PickUpPath == "Ammo9x19" && x.Count == 30).Copy();
        ammo.Count = 10;
        PickUpItem pickUp = PickUpManager.Instance.GetPickUp(ammo);
        pickUp.OnUse(Player.Instance);
        Host.Frame();

        Assert.Equal(4, inventory.GetIcons(false).Count);
        Assert.Equal(40, inventory.GetItem("Ammo9x19").Count);
        Assert.Equal("40", inventory.GetIcons(false).Find(x => x.Item.PickUpPath == "Ammo9x19").Count);
        // The used pickup is destroyed. Unity's overloaded == reports a destroyed object as null,
        // which Assert.Null would not see, so the test compares with == instead.
        Assert.True(pickUp == null);
        Assert.Equal(inventory.Items.Sum(x => x.TotalWeight), inventory.Weight, 3);

        IconItem bread = inventory.GetIcons(false).Find(x => x.Item.Name == "Bread");
        BaseItem dropped = null;
        // OnDropItem is static and hands out the part that was dropped. Dropping 1 from the Bread
        // stack leaves 1 in the bag and 1 in the dropped item, so the stack started at 2.
        Inventory.OnDropItem += item => dropped = item;
        inventory.DropItem(bread, 1);
        Assert.Equal(1, bread.Item.Count);
        Assert.Equal(1, dropped.Count);
        Assert.Equal(inventory.Items.Sum(x => x.TotalWeight), inventory.Weight, 3);
    }

    [Fact]
    public void UsingAnItemDroppedOnThePlayerReachesTheUseItemListeners()
    {
        // Dropping the Bandage icon on the player uses it each time. The third use empties the
        // stack, so it leaves the inventory and its icon is destroyed.
        Inventory inventory = Backpack();
        IconItem bandage = inventory.GetIcons(false).Find(x => x.Item.Name == "Bandage");
        var used = new List<IconItem>();
        EventManager.Instance.OnUseItem += used.Add;
        // PlayerDropHandler is driven through its IDropHandler interface, as a drag-and-drop
        // source would call it.
        IDropHandler onPlayer = new GameObject("Player body").AddComponent<PlayerDropHandler>();

        Assert.True(onPlayer.IsAllowed(bandage, false));
        onPlayer.OnItemDrop(bandage, false);
        onPlayer.OnItemDrop(bandage, false);
        onPlayer.OnItemDrop(bandage, false);
        Host.Frame();

        Assert.Equal(new[] { bandage, bandage, bandage }, used);
        Assert.Null(inventory.GetItem("Bandage"));
        Assert.True(bandage == null);
    }

    [Fact]
    public void ABoxOpensIntoTheBagItemsMoveBothWaysAndTheBoxKeepsTheRest()
    {
        // Box 100 opens into the DropBag with its four shipped items, and one item moves each way.
        // Once the bag is closed, the box must hold its remaining three items with the Pistol
        // last; Take all then empties it.
        Inventory inventory = Backpack();
        Box box = StorehouseBox(false);
        box.gameObject.SetActive(true);
        Host.Frame();

        box.OnUse(Player.Instance);
        // cellHolder is private on DropBag, so its icons are read by name.
        CellHolder bagCells = World.Get<CellHolder>(DropBag.Instance, "cellHolder");
        Assert.Equal(4, bagCells.icons.Count);
        IconItem helmet = bagCells.icons.Find(x => x.Item.Name == "Helmet");
        ItemActions.BagTake(helmet);
        Assert.NotNull(inventory.GetItem("Helmet"));
        ItemActions.MoveFromInventoryToDropBag(inventory.GetIcons(false).Find(x => x.Item.Name == "Pistol"));
        Assert.Null(inventory.GetItem("Pistol"));
        // The box's contents are read only after the bag is closed and a frame has run.
        DropBag.Instance.SetActive(false);
        Host.Frame();

        Assert.Equal(new[] { "Rifle", "Ammo 5.45x39", "Water", "Pistol" }, box.Items.Select(x => x.Name));
        box.OnUse(Player.Instance);
        // Take all moves everything left in the box into the bag. The four starting items minus
        // the Pistol plus the Helmet give 4, and the box's 4 make the asserted 8.
        World.Get<UnityEngine.UI.Button>(DropBag.Instance, "takeAll").onClick.Invoke();
        DropBag.Instance.SetActive(false);
        Host.Frame();
        Assert.Empty(box.Items);
        Assert.Equal(8, inventory.Items.Count);
    }


    /// <summary>
    /// Makes the storehouse box with IDKeyPair id 100 and the given locked flag, and gives its
    /// three UnityEvent fields empty events. Callers activate the object themselves.
    /// </summary>
    private static Box StorehouseBox(bool locked)
    {
        Box box = World.Make<Box>("Storehouse box");
        World.Set(box, "id", Key(100, "storehouse"));
        World.Set(box, "locked", locked);
        foreach (string unityEvent in new[] { "onInteractionStart", "onInteractionFinish", "onSeenByPlayer" })
            World.Set(box, unityEvent, new UnityEngine.Events.UnityEvent());
        return box;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ALockedBoxOpensWithItsKeyWhichIsUsedUp(bool additionalKey)
    {
        // Runs once with the RustyKey as the lock's main key, and once with an empty main key and
        // the RustyKey among the additional keys. Either way the first use fails, the picked-up
        // key then unlocks the box and is removed, and only the next use opens the bag.
        Inventory inventory = Backpack();
        Box box = StorehouseBox(true);
        Door door = World.Make<Door>("Storehouse door");
        World.Set(door, "locked", true);
        Lock boxLock = box.gameObject.AddComponent<Lock>();
        var key = new ItemReference { PrefabName = "RustyKey" };
        World.Set(boxLock, "key", additionalKey ? new ItemReference() : key);
        if (additionalKey)
            World.Set(boxLock, "additionalKeys", new List<ItemReference> { key });
        World.Set(boxLock, "connectedDoor", door);
        World.Set(boxLock, "onSuccessMessage", Text("Opened"));
        foreach (string unityEvent in new[] { "onSuccess", "onFailure", "onAlreadyOpen" })
            World.Set(boxLock, unityEvent, new UnityEngine.Events.UnityEvent());
        // The lock's onSuccess opens the connected door, so door.IsOpen shows that the key was
        // accepted.
        World.Get<UnityEngine.Events.UnityEvent>(boxLock, "onSuccess").AddListener(door.Open);
        door.gameObject.SetActive(true);
        box.gameObject.SetActive(true);
        Host.Frame();

        box.OnUse(Player.Instance);
        Assert.True(door.IsLocked);
        // CurrentlyUsingId(100) tells whether the DropBag is showing box 100; a locked box must
        // not open it.
        Assert.False(DropBag.Instance.CurrentlyUsingId(100));

        // key.Item gives a copy of the RustyKey, which is picked up into the inventory before the
        // second use.
        PickUpManager.Instance.GetPickUp(key.Item).OnUse(Player.Instance);
        box.OnUse(Player.Instance);
        Assert.True(door.IsOpen);
        Assert.Null(inventory.GetItem("RustyKey"));
        // The use that unlocks the box does not open the bag yet; the third use does.
        Assert.False(DropBag.Instance.CurrentlyUsingId(100));
        box.OnUse(Player.Instance);
        Assert.True(DropBag.Instance.CurrentlyUsingId(100));
    }

    [Fact]
    public void ALockWithNoPrimaryKeyShowsNoKeyIcon()
    {
        // With an empty ItemReference as the lock's key, Image must be null rather than some icon.
        Backpack();
        Lock boxLock = StorehouseBox(true).gameObject.AddComponent<Lock>();
        World.Set(boxLock, "key", new ItemReference());

        Assert.Null(boxLock.Image);
    }

    [Fact]
    public void AnItemReferenceHandsOutAFreshCopyOnEveryRead()
    {
        // Changes made through key.Item do not stick: every read hands out a new copy with the
        // shipped count of 1.
        Backpack();
        var key = new ItemReference { PrefabName = "RustyKey" };
        key.Item.Count = 2;
        key.Item.Count = 5;

        Assert.Equal(1, key.Item.Count);
    }

    [Fact]
    public void ArmourIsWornInItsSlotAndTakenOffBackIntoTheBackpack()
    {
        // Equip puts the shipped Helmet into the head frame and adds HeadWeared to its wear type.
        // Taking it off must return the same icon to the inventory, in the Inventory wear state,
        // with the weight back to its value before wearing.
        Inventory inventory = Backpack();
        EqupmentFrame head = Equpment.Instance.GetComponentInChildren<EqupmentFrame>();
        BaseItem helmetItem = SQLite.GetAllItems().Find(x => x.Name == "Helmet");
        // The icon is found by reference to this same item, so Equip acts on the object whose
        // flags are asserted.
        inventory.CreateIcon(helmetItem);
        IconItem helmet = inventory.GetIcons(false).Find(x => x.Item == helmetItem);
        float weight = inventory.Weight;

        ItemActions.Equip(helmet);
        Host.Frames(5);
        Assert.True(helmetItem.IsWeared);
        Assert.Same(helmet, head.IconItem);
        Assert.Equal(WearTypes.Head | WearTypes.HeadWeared, helmetItem.WearType);

        ItemActions.EqupmentTakeOff(helmet);
        // 50 frames allow the take-off to finish before its state is read.
        Host.Frames(50);
        Assert.False(helmetItem.IsWeared);
        Assert.Equal(WearState.Inventory, helmetItem.wearState);
        Assert.False(head.Full);
        Assert.Contains(helmet, inventory.GetIcons(false));
        Assert.Equal(weight, inventory.Weight, 3);
    }


    [Fact]
    public void AWeaponIsUnloadedIntoItsAmmoStackAndReloadedByDroppingTheAmmoOnIt()
    {
        // Unloading the pistol's 8 rounds adds them to the 30-round stack, making 38. Dropping
        // that stack on the pistol refills it to 8 and leaves 30, after which the full pistol
        // refuses more ammo.
        Inventory inventory = Backpack();
        IconItem pistol = inventory.GetIcons(false).Find(x => x.Item.Name == "Pistol");
        WeaponItem pistolItem = (WeaponItem)pistol.Item;

        Assert.True(ItemActions.UnloadWeapon(pistol, null));
        Assert.Equal(0, pistolItem.Ammo.Count);
        Assert.Equal(38, inventory.GetItem("Ammo9x19").Count);

        IconItem ammo = inventory.GetIcons(false).Find(x => x.Item.PickUpPath == "Ammo9x19");
        ((IDropHandler)pistol).OnItemDrop(ammo, false);
        Assert.Equal(8, pistolItem.Ammo.Count);
        Assert.Equal(30, ammo.Item.Count);
        Assert.False(((IDropHandler)pistol).IsAllowed(ammo, false));
    }

    [Fact]
    public void AHolderStacksLikeItemsAndKeepsOthersApart()
    {
        // Adding 3 Water joins the existing Water stack, and removing 2 takes them from that
        // stack, leaving 3. The second Rifle is not stacked but appended as a fifth entry, and its
        // Ammo must be a separate object from the first Rifle's.
        StartDatabase();
        Box box = StorehouseBox(false);
        box.gameObject.SetActive(true);
        List<BaseItem> all = SQLite.GetAllItems();
        BaseItem water = all.Find(x => x.Name == "Water");
        BaseItem rifle = all.Find(x => x.Name == "Rifle");

        box.AddItem(water.Copy(3));
        box.AddItem(rifle.Copy());
        box.RemoveItem(water.Copy(2));

        Assert.Equal(new[] { "Rifle", "Ammo 5.45x39", "Helmet", "Water", "Rifle" }, box.Items.Select(x => x.Name));
        Assert.Equal(3, box.Items[3].Count);
        Assert.NotSame(((WeaponItem)box.Items[0]).Ammo, ((WeaponItem)box.Items[4]).Ammo);
    }


    [Fact]
    public void ASceneChangeBringsTheShippedStatsToTheSavedPickupsOfTheScene()
    {
        // The first level's pickups are placed and saved. Then Canned meat's Price in the database
        // behind DefaultConnectionString is set to 45, and UpdateSaveData must carry that price
        // into the saved pickups while Rusty key keeps a price of 0.
        StartDatabase();
        SceneManager.LoadScene(Program.FirstLevelScene);
        Host.Frame();
        PickUpManager.Instance.CreatePickUpItems(Program.FirstLevelScene, false);
        Host.Frame();
        PickUpManager.Instance.SavePickUpItems(Program.FirstLevelScene);
        // This edits the database reached through DefaultConnectionString; the box tests below
        // write through ConnectionString.
        using (var connection = new Mono.Data.Sqlite.SqliteConnection(ItemDatabase.DefaultConnectionString))
        {
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "UPDATE FoodItem SET Price = 45 WHERE Name = 'Canned meat'";
                command.ExecuteNonQuery();
            }
        }

        SQLite.Instance.UpdateSaveData(Program.FirstLevelScene);

        Assert.Equal(45, SQLite.Instance.GetPickUp(Program.FirstLevelScene).Find(x => x.Item.Name == "Canned meat").Item.Price);
        Assert.Equal(0, SQLite.Instance.GetPickUp(Program.FirstLevelScene).Find(x => x.Item.Name == "Rusty key").Item.Price);
    }


    [Fact]
    public void AQuickSlotItemIsUsedByItsSlotUntilItRunsOut()
    {
        // Equipping Bread puts it into the quick-select frame. Two UseSlot(0) calls use both
        // pieces, after which the slot is empty and Bread is gone from the inventory.
        Inventory inventory = Backpack();
        IconItem bread = inventory.GetIcons(false).Find(x => x.Item.Name == "Bread");
        EqupmentFrameQuickSelect slot = Equpment.Instance.GetComponentInChildren<EqupmentFrameQuickSelect>();
        var used = new List<IconItem>();
        EventManager.Instance.OnUseItem += used.Add;

        ItemActions.Equip(bread);
        Assert.Same(bread, slot.IconItem);
        Assert.True(bread.Item.IsQuickSlotWeared);
        EventManager.Instance.UseSlot(0);
        EventManager.Instance.UseSlot(0);
        Host.Frame();

        Assert.Equal(2, used.Count);
        Assert.False(slot.Full);
        Assert.Null(inventory.GetItem("Bread"));
    }

    [Fact]
    public void DatabaseStartCopiesTheShippedItemsAndReadsEveryTable()
    {
        // After start the database is Ready, a copy exists at data/data.db under the persistent
        // folder, and slot -1's database file exists. GetAllItems must yield eleven distinct item
        // classes, and GetItems(100) the storehouse's four items in order.
        ItemDatabase database = StartDatabase();

        Assert.True(database.Ready);
        Assert.True(File.Exists(Path.Combine(World.PersistentDataPath, "data", "data.db")));
        // Slot -1 is the slot that GetSaveName maps to SaveInfo.TempSave.
        Assert.True(File.Exists(ItemDatabase.GetDatabasePath(-1)));
        List<BaseItem> items = SQLite.GetAllItems();
        Assert.Equal(11, items.Select(x => x.GetType()).Distinct().Count());
        WeaponItem rifle = (WeaponItem)items.Find(x => x.Name == "Rifle");
        // The Rifle's ammo is read as its own item, with the Ammo545 PickUpPath.
        Assert.Equal(30, rifle.AmmoCount);
        Assert.Equal("Ammo545", rifle.Ammo.PickUpPath);
        Assert.Equal(new[] { "Rifle", "Ammo 5.45x39", "Helmet", "Water" }, SQLite.Instance.GetItems(100).Select(x => x.Name));
    }

    [Fact]
    public void ABoxSavedIntoTheSaveKeepsItsItemsAndAnEmptiedBoxStaysEmpty()
    {
        // Box 100 is saved with its Rifle's ammo set to 12 and its fourth item removed, and box 1
        // is saved empty. The read-back must keep the three items, the changed ammo count and both
        // icon sizes.
        StartDatabase();
        List<BaseItem> box = SQLite.Instance.GetItems(100);
        WeaponItem rifle = (WeaponItem)box[0];
        rifle.Ammo.Count = 12;
        box.RemoveAt(3);

        SQLite.Instance.UpdateBoxItems(new List<KeyValuePair<int, List<BaseItem>>>
        {
            new KeyValuePair<int, List<BaseItem>>(100, box),
            new KeyValuePair<int, List<BaseItem>>(1, new List<BaseItem>())
        });

        List<BaseItem> saved = SQLite.Instance.GetItems(100);
        Assert.Equal(new[] { "Rifle", "Ammo 5.45x39", "Helmet" }, saved.Select(x => x.Name));
        WeaponItem savedRifle = (WeaponItem)saved[0];
        Assert.Equal(12, savedRifle.Ammo.Count);
        Assert.Equal(new ItemSize(2, 4), savedRifle.IconSize);
        Assert.Equal(new ItemSize(1, 2), savedRifle.Ammo.IconSize);
        Assert.Empty(SQLite.Instance.GetItems(1));
        // With the second argument true, box 1 still reads four items, so the empty save does not
        // change what that call returns.
        Assert.Equal(4, SQLite.Instance.GetItems(1, true).Count);
    }

    [Fact]
    public void ABoxWhoseRewriteFailsKeepsItsSavedItems()
    {
        // The first UpdateBoxItems writes box 100 into the save, so there are saved rows to lose.
        // After the failing rewrite all four items must still read back, so a half-done rewrite
        // must not stay.
        StartDatabase();
        List<BaseItem> box = SQLite.Instance.GetItems(100);
        var contents = new List<KeyValuePair<int, List<BaseItem>>> { new KeyValuePair<int, List<BaseItem>>(100, box) };
        SQLite.Instance.UpdateBoxItems(contents);
        // The trigger goes on the database behind ConnectionString, the one UpdateBoxItems writes,
        // and stays there for the rest of the test.
        using (var connection = new Mono.Data.Sqlite.SqliteConnection(ItemDatabase.ConnectionString))
        {
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                // The disk refuses the helmet's row, after the box's old rows are deleted.
                command.CommandText = "CREATE TRIGGER DiskFull BEFORE INSERT ON ArmorItem BEGIN SELECT RAISE(ABORT, 'disk full'); END";
                command.ExecuteNonQuery();
            }
        }

        SQLite.Instance.UpdateBoxItems(contents);

        Assert.Equal(new[] { "Rifle", "Ammo 5.45x39", "Helmet", "Water" }, SQLite.Instance.GetItems(100).Select(x => x.Name));
    }

    [Fact]
    public void ASceneSavesItsPickupsAndPlacesThemAgainOnLoad()
    {
        // The first level's pickups are placed from the save. Battery is removed and Canned meat
        // moved, the scene is saved, and every pickup is cleared and placed again; the second
        // placing must follow the save.
        StartDatabase();
        SceneManager.LoadScene(Program.FirstLevelScene);
        Host.Frame();
        PickUpManager.Instance.CreatePickUpItems(Program.FirstLevelScene, false);
        Host.Frame();
        PickUpItem[] placed = Object.FindObjectsOfType<PickUpItem>();
        Assert.Equal(new[] { "Battery", "Canned meat", "Rusty key" }, placed.Select(x => x.Item.Name).OrderBy(x => x));
        PickUpItem bread = placed.First(x => x.Item.Name == "Canned meat");
        // (2, 0, 5) is where Canned meat stands before anything is saved.
        Assert.Equal(new Vector3(2, 0, 5), bread.transform.position);
        Object.Destroy(placed.First(x => x.Item.Name == "Battery").gameObject);
        bread.transform.position = new Vector3(7, 1, 7);
        Host.Frame();

        PickUpManager.Instance.SavePickUpItems(Program.FirstLevelScene);
        // Destroy is deferred to the end of the frame, so a frame runs before CreatePickUpItems;
        // otherwise the old objects would still be counted.
        foreach (PickUpItem pickUp in Object.FindObjectsOfType<PickUpItem>())
            Object.Destroy(pickUp.gameObject);
        Host.Frame();
        PickUpManager.Instance.CreatePickUpItems(Program.FirstLevelScene, false);
        Host.Frame();

        placed = Object.FindObjectsOfType<PickUpItem>();
        Assert.Equal(new[] { "Canned meat", "Rusty key" }, placed.Select(x => x.Item.Name).OrderBy(x => x));
        Assert.Equal(new Vector3(7, 1, 7), placed.First(x => x.Item.Name == "Canned meat").transform.position);
    }

    [Fact]
    public void SlotsHaveTheirOwnSaveNames()
    {
        // Slot -1 maps to TempSave, 0 to DefaultName and SaveInfo.IAPSaveIndex to IAPName; other
        // slots get save_ and their number, so 3 gives save_3.
        Assert.Equal(SaveInfo.TempSave, ApplicationManager.GetSaveName(-1));
        Assert.Equal(SaveInfo.DefaultName, ApplicationManager.GetSaveName(0));
        Assert.Equal("save_3", ApplicationManager.GetSaveName(3));
        Assert.Equal(SaveInfo.IAPName, ApplicationManager.GetSaveName(SaveInfo.IAPSaveIndex));
    }

    [Fact]
    public void AMissingSaveIsReportedAndDated()
    {
        // In a fresh world slot 2 has no save: HasSave is false and there is no sprite. The date
        // falls back to about now, and a line containing No save on path is logged.
        World.Fresh();
        Assert.False(PlayerSaveManager.HasSave(ApplicationManager.GetSaveName(2)));
        Assert.Null(PlayerSaveManager.GetSpriteForSave(2));
        System.DateTime date = PlayerSaveManager.GetSaveDateTime(ApplicationManager.GetSaveName(2));
        Assert.True((System.DateTime.Now - date).TotalMinutes < 1);
        Assert.Contains(Debug.Logged, x => x.Contains("No save on path"));
    }
}
