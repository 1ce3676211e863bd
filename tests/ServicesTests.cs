/*
 * Drives the game's purchase, promo, licence and cloud-save components through a stepped host,
 * with xUnit facts as the entry points. Each fact first resets shared state with Fresh or InGame.
 * It then builds the component it needs and fills its private fields by name through World.Set,
 * triggers it with a click, pointer event or state-machine update, and advances Host frames so
 * queued work can finish before asserting. The helpers above the facts build the fixtures: Node
 * and WhenLicensed assemble a state machine, Shop a purchase window, CloudButton a save/load
 * window prefab. Open, CreateSave and Answer then drive that window. Facts share the store
 * account, the signed-in account, PlayerPrefs, the player's money and Debug.Logged, so each one
 * relies on the reset it begins with.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EasyMobile;
using GalteVel;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The outside services: the licence check, in-app purchases and promo items, cloud sign-in and saves.
/// The store answers unpaid unless a test pays, nobody is signed in unless a test signs in, and the
/// licence service always refuses.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// Builds an action node with a single enter point, a multi-transition exit and a multi-action
    /// list; WhenLicensed and the licence fact cast to exactly these behaviour types, so changing
    /// them here breaks those casts.
    /// </summary>
    private static ActionNode Node(NodeLayer layer)
    {
        ActionNode node = layer.CreateNode<ActionNode>();
        node.SetEnterBehaviour<SingleNodeEnterBehaviour>().SetNodeEnter<NodeEnter>();
        node.SetExitBehaviour<SingleNodeExitBehaviour>().SetNodeExit<MultiTransitionsNodeExit>();
        node.SetActionsBehaviour<MultiActionsNodeBehaviour>();
        return node;
    }

    /// <summary>
    /// Connects from's exit to to's enter and guards that transition with a new IsLicensed
    /// condition whose shouldBeAllowed field is set to allowed. The condition is attached to the
    /// transition found at TransitionsCount - 1, which is only the one just connected if nothing
    /// else is connected to this exit in between.
    /// </summary>
    private static void WhenLicensed(StateMachine machine, ActionNode from, ActionNode to, bool allowed)
    {
        NodeExit exit = ((SingleNodeExitBehaviour)from.NodeExitBehaviour).NodeExit;
        exit.Connect<ConditionalTransition>(((SingleNodeEnterBehaviour)to.NodeEnterBehaviour).NodeEnter);
        IsLicensed condition = machine.CreateStateMachineObject<IsLicensed>();
        World.Set(condition, "shouldBeAllowed", allowed);
        World.Get<List<Condition>>(exit.GetTransition(exit.TransitionsCount - 1), "conditions").Add(condition);
    }

    /// <summary>
    /// Resets the world, empties the store account so no product counts as paid, and signs out of
    /// game services.
    /// </summary>
    private static void Fresh()
    {
        World.Fresh();
        StoreAccount.Clear();
        GameServicesAccount.SignOut();
    }

    /// <summary>A game started from the main menu, in its first level, with the store's catalog.</summary>
    private static void InGame()
    {
        // Starts a new game from the main menu, then runs 100 frames so the first level is up
        // before the store and sign-in state are cleared again for the fact.
        ItemsTests.StartGame(true).OnNewGameClick();
        Host.Frames(100);
        StoreAccount.Clear();
        GameServicesAccount.SignOut();
    }

    /// <summary>The shop window with its bought panel and one package per product, each giving money.</summary>
    private static IAPSWindow Shop(params string[] productIds)
    {
        // The shop root starts inactive so that, by Unity's rules, none of the components added
        // below run Awake or OnEnable before their private fields are filled; activating it later
        // starts them all with complete wiring.
        GameObject shop = new GameObject("Shop");
        shop.SetActive(false);
        IAPBoughtWindow bought = World.Child<IAPBoughtWindow>(shop, "Bought");
        bought.gameObject.SetActive(false);
        bought.gameObject.AddComponent<PlayableDirector>();
        // Each pass overwrites the bought window's panel field, so it ends holding the Rolling
        // panel while Template stays only as a child object.
        foreach (string name in new[] { "Template", "Rolling" })
        {
            IAPSItemPanel panel = World.Child<IAPSItemPanel>(bought.gameObject, name);
            panel.gameObject.AddComponent<PlayableDirector>();
            World.Set(panel, "countText", World.Child<Text>(panel.gameObject, "Count"));
            World.Set(panel, "image", World.Child<Image>(panel.gameObject, "Icon"));
            World.Set(bought, "panel", panel);
        }
        World.Set(bought, "panelBackground", World.Child<RectTransform>(bought.gameObject, "Background"));
        bought.gameObject.SetActive(true);
        IAPSWindow window = shop.AddComponent<IAPSWindow>();
        World.Set(window, "boughtPanel", bought);
        // One package button per product id, named after the id so Buy and the facts can find it
        // with transform.Find.
        foreach (string id in productIds)
        {
            Button button = World.Child<Button>(shop, id);
            // Kept inactive while the IAPButton and handler are configured, so both start with
            // productId and texts already set.
            button.gameObject.SetActive(false);
            IAPButton iap = button.gameObject.AddComponent<IAPButton>();
            iap.productId = id;
            iap.priceText = World.Child<Text>(button.gameObject, "Price");
            iap.titleText = World.Child<Text>(button.gameObject, "Title");
            iap.descriptionText = World.Child<Text>(button.gameObject, "Description");
            IAPHandler handler = button.gameObject.AddComponent<IAPHandler>();
            // Every package, whatever its product, grants 500 money; the facts' money + 500 checks
            // depend on this single reward.
            handler.Iaps.Add(new IAPHandler.IAPInfo { type = IAPHandler.IAPInfo.Type.Money, count = 500 });
            button.gameObject.SetActive(true);
        }
        shop.SetActive(true);
        // Two frames let the new components start before the window is opened with SetState(true).
        Host.Frames(2);
        window.SetState(true);
        return window;
    }

    private static void Buy(IAPSWindow shop, string productId)
    {
        // Clicking the package starts the purchase; the 350 frames give the store's answer and the
        // reward time to arrive before the caller asserts.
        shop.transform.Find(productId).GetComponent<Button>().onClick.Invoke();
        Host.Frames(350);
    }

    /// <summary>The cloud save (or load) button with its window prefab: the list's item template, the new
    /// save's name panel, the progress window and the three yes/no questions.</summary>
    private static CloudSaveButton CloudButton(bool save)
    {
        // The window is built on a prefab, and the button is given it through
        // saveLoadWindowPrefab; the window that Open returns is a separate instance made from this
        // prefab.
        GameObject prefab = Host.MakePrefab(new GameObject("Cloud saves"));
        CloudSaveLoadWindow window = prefab.AddComponent<CloudSaveLoadWindow>();
        CloudSaveLoadItem item = World.Child<CloudSaveLoadItem>(prefab, "Saved game");
        World.Set(item, "nameText", World.Child<Text>(item.gameObject, "Name"));
        World.Set(item, "timeText", World.Child<Text>(item.gameObject, "Time"));
        // The action button is created before the delete button, so
        // GetComponentsInChildren<Button>() on an item lists action at index 0 and delete at index
        // 1, which the facts use.
        World.Set(item, "actionButton", World.Child<Button>(item.gameObject, "Action"));
        World.Set(item, "deleteButton", World.Child<Button>(item.gameObject, "Delete"));
        World.Set(window, "cloudSaveLoadItem", item);
        World.Set(window, "saveNameInputField", World.Child<InputField>(prefab, "New name"));
        foreach (string field in new[] { "createSaveButton", "closeCreateSaveButton", "openCreateSavePanelButton", "closeButton" })
            World.Set(window, field, World.Child<Button>(prefab, field));
        foreach (string field in new[] { "createSaveCanvasGroup", "progressWindowCanvasGroup" })
            World.Set(window, field, World.Child<CanvasGroup>(prefab, field));
        foreach (string field in new[] { "saveBivariantWindow", "deleteSaveBivariantWindow", "loadBivariantWindow" })
        {
            BivariantWindow question = World.Child<BivariantWindow>(prefab, field);
            World.Set(question, "yesButton", World.Child<Button>(question.gameObject, "Yes"));
            World.Set(question, "noButton", World.Child<Button>(question.gameObject, "No"));
            World.Set(window, field, question);
        }
        CloudSaveButton button = World.Make<CloudSaveButton>(save ? "Cloud save" : "Cloud load");
        // isSaveButton chooses save mode (true) or load mode (false) for the window this button
        // opens.
        World.Set(button, "isSaveButton", save);
        World.Set(button, "saveLoadWindowPrefab", window);
        button.gameObject.SetActive(true);
        return button;
    }

    /// <summary>
    /// The cloud button reacts to a pointer press, not to onClick, so it is called directly through
    /// IPointerDownHandler with no event data; three frames let the window appear. Last() takes the
    /// final window in FindObjectsOfType's result, and windows from earlier Opens in the same fact
    /// can also be found.
    /// </summary>
    private static CloudSaveLoadWindow Open(CloudSaveButton button)
    {
        ((IPointerDownHandler)button).OnPointerDown(null);
        Host.Frames(3);
        return Object.FindObjectsOfType<CloudSaveLoadWindow>().Last();
    }

    private static string[] Listed(CloudSaveLoadWindow window)
    {
        // Reads the shown name of each save item under the window; GetComponentsInChildren without
        // includeInactive leaves out inactive items.
        return window.GetComponentsInChildren<CloudSaveLoadItem>().Select(x => World.Get<Text>(x, "nameText").text).ToArray();
    }

    /// <summary>Types the new save's name into the window and presses its create button.</summary>
    private static void CreateSave(CloudSaveLoadWindow window, string name)
    {
        // Setting the text runs the name check (see the save-name fact) before create is pressed;
        // 30 frames let the save and the list refresh finish.
        World.Get<InputField>(window, "saveNameInputField").text = name;
        World.Get<Button>(window, "createSaveButton").onClick.Invoke();
        Host.Frames(30);
    }

    private static void Answer(CloudSaveLoadWindow window, string question)
    {
        // Answers yes to the named confirmation question and waits 30 frames for the resulting
        // save, load or delete.
        World.Get<Button>(World.Get<BivariantWindow>(window, question), "yesButton").onClick.Invoke();
        Host.Frames(30);
    }

    // ---- jobs ----

    [Fact]
    public void CheckLicenceNodeHoldsUntilTheServiceAnswersThenTakesTheRefusedWay()
    {
        // The blueprint is built and then cloned onto an owner object; only the clone runs, so
        // node identity is compared through OriginalID rather than by reference.
        Fresh();
        StateMachine blueprint = StateMachine.CreateStateMachine<StateMachine>();
        ActionsLayer layer = blueprint.GetStateMachineObject<ActionsLayer>();
        ActionNode checking = Node(layer);
        ((MultiActionsNodeBehaviour)checking.ActionsBehaviour).CreateAction<CheckLicence>();
        ActionNode play = Node(layer);
        ActionNode refused = Node(layer);
        WhenLicensed(blueprint, checking, play, true);
        WhenLicensed(blueprint, checking, refused, false);
        StateMachine runtime = blueprint.Clone(new GameObject("Owner"));
        ActionsLayer runtimeLayer = runtime.GetStateMachineObject<ActionsLayer>();

        // The first update enters the checking node. The licence answer is not ready yet, so
        // LicenseChecked is still false and the machine stays on that node.
        runtime.Update();
        Assert.False(LicenceChecker.LicenseChecked);
        Assert.Equal(checking.ID, runtimeLayer.CurrentNode.OriginalID);
        // Five frame-and-update rounds give the service time to answer; because it refuses, only
        // the transition guarded by shouldBeAllowed = false is taken.
        for (int i = 0; i < 5; i++)
        {
            Host.Frame();
            runtime.Update();
        }

        Assert.True(LicenceChecker.LicenseChecked);
        Assert.False(LicenceChecker.AccessAllowed);
        Assert.Equal(refused.ID, runtimeLayer.CurrentNode.OriginalID);
    }

    [Fact]
    public void BoughtPackageGivesItsMoneyAndSavesIntoTheIAPSlot()
    {
        InGame();
        IAPSWindow shop = Shop("coins_small");
        int money = Player.Instance.Money;

        // Paying before the click makes the store accept; the fact then expects the 500 reward, a
        // save in the IAP slot and the purchasing-player flag.
        StoreAccount.Pay("coins_small");
        Buy(shop, "coins_small");

        Assert.Equal(money + 500, Player.Instance.Money);
        Assert.True(PlayerSaveManager.HasSave(SaveInfo.IAPName));
        Assert.True(PlayerSaveManager.IsPurchasingPlayer);
    }

    [Fact]
    public void CloudSaveIsListedLoadedBackAndDeleted()
    {
        InGame();
        // The signed-in name becomes a folder: saves land in PersistentDataPath/Cloud
        // saves/Ranger/<save name>.sav.
        GameServicesAccount.SignIn("Ranger");
        int money = Player.Instance.Money;
        CloudSaveLoadWindow saving = Open(CloudButton(true));
        CreateSave(saving, "camp_1");
        Assert.Equal(new[] { "camp_1" }, Listed(saving));
        // Alpha 0 means the progress window has hidden again after the save completed.
        Assert.Equal(0f, World.Get<CanvasGroup>(saving, "progressWindowCanvasGroup").alpha);
        // The stored file is compressed; after decompressing, its JsonFile must equal the temp
        // JSON that the local save manager wrote.
        Assert.Equal(PlayerSaveManager.ReadFromTempJson(), CloudSaveHelper.DecompressFiles(
            File.ReadAllBytes(Path.Combine(World.PersistentDataPath, "Cloud saves", "Ranger", "camp_1.sav"))).JsonFile);
        World.Get<Button>(saving, "closeButton").onClick.Invoke();

        // Money is changed and saved locally so that loading camp_1 must visibly restore the
        // earlier amount.
        Player.Instance.Money = money + 70;
        Singleton<ApplicationManager>.Instance.CreateGameSave();
        CloudSaveLoadWindow loading = Open(CloudButton(false));
        // Index 0 is the item's action button, which in load mode loads it after the yes answer;
        // 300 frames let the load complete.
        loading.GetComponentInChildren<CloudSaveLoadItem>().GetComponentsInChildren<Button>()[0].onClick.Invoke();
        Answer(loading, "loadBivariantWindow");
        Host.Frames(300);
        Assert.Equal(money, Player.Instance.Money);
        // Only plain "Log: " entries are allowed; any warning or error during the save-load round
        // fails the fact.
        Assert.Empty(Debug.Logged.Where(x => !x.StartsWith("Log: ")));

        CloudSaveLoadWindow deleting = Open(CloudButton(false));
        // Index 1 is the delete button; after confirming, the list must be empty.
        deleting.GetComponentInChildren<CloudSaveLoadItem>().GetComponentsInChildren<Button>()[1].onClick.Invoke();
        Answer(deleting, "deleteSaveBivariantWindow");

        Assert.Empty(Listed(deleting));
    }

    [Fact]
    public void ACloudSaveThatCannotBeOpenedIsNeitherDeletedNorLoadedAndTheProgressHides()
    {
        InGame();
        GameServicesAccount.SignIn("Ranger");
        CloudSaveLoadWindow saving = Open(CloudButton(true));
        CreateSave(saving, "camp_1");
        World.Get<Button>(saving, "closeButton").onClick.Invoke();

        // Delete (index 1) is tried before load (index 0), so the file is still present for the
        // load attempt if the delete wrongly went through.
        foreach (int button in new[] { 1, 0 })
        {
            // Signing in lets the window list camp_1; signing out before pressing makes opening
            // the saved game fail.
            GameServicesAccount.SignIn("Ranger");
            CloudSaveLoadWindow window = Open(CloudButton(false));
            GameServicesAccount.SignOut();
            window.GetComponentInChildren<CloudSaveLoadItem>().GetComponentsInChildren<Button>()[button].onClick.Invoke();
            Answer(window, button == 1 ? "deleteSaveBivariantWindow" : "loadBivariantWindow");

            // Even when the operation fails, the progress window must end hidden.
            Assert.Equal(0f, World.Get<CanvasGroup>(window, "progressWindowCanvasGroup").alpha);
            World.Get<Button>(window, "closeButton").onClick.Invoke();
        }
        // One "Error opening saved game" log for each of the two attempts, and the file is left
        // untouched.
        Assert.Equal(2, Debug.Logged.Count(x => x.StartsWith("Error: Error opening saved game ")));
        Assert.True(File.Exists(Path.Combine(World.PersistentDataPath, "Cloud saves", "Ranger", "camp_1.sav")));
    }

    [Fact]
    public void PromoButtonGivesTheRedeemedPackageOnceAndSaves()
    {
        InGame();
        // The promo key holds a JSON array of redeemed product ids; here it lists one coins_small,
        // so one 500 reward is expected.
        PlayerPrefs.SetString(IAPMenuListener.Key, "[\"coins_small\"]");
        IAPSWindow shop = Shop("coins_small");
        int money = Player.Instance.Money;
        Button promo = World.Child<Button>(shop.gameObject, "Promo");
        promo.gameObject.AddComponent<ActivatePromoItemsButton>();
        // One frame lets the promo button start before it is clicked.
        Host.Frame();

        promo.onClick.Invoke();
        Host.Frames(350);

        Assert.Equal(money + 500, Player.Instance.Money);
        // Redeemed ids are removed from the key, leaving "[]", and the button hides itself, so the
        // same promo cannot be given twice.
        Assert.Equal("[]", PlayerPrefs.GetString(IAPMenuListener.Key));
        Assert.False(promo.gameObject.activeSelf);
        Assert.True(PlayerSaveManager.HasSave(SaveInfo.IAPName));
    }

    [Fact]
    public void RestoreGivesOnlyTheOneTimePackagesThePlayerOwns()
    {
        InGame();
        // Only survivor_kit is paid. Since every package in Shop grants 500, a gain of exactly 500
        // shows that coins_small was not restored with it.
        StoreAccount.Pay("survivor_kit");
        IAPSWindow shop = Shop("survivor_kit", "coins_small");
        int money = Player.Instance.Money;
        Button restore = World.Child<Button>(shop.gameObject, "Restore");
        restore.gameObject.AddComponent<RestorePurchasedButton>();
        Host.Frame();

        restore.onClick.Invoke();
        Host.Frames(350);

        Assert.Equal(money + 500, Player.Instance.Money);
        // The owned one-time package's IAPButton is disabled after restore, so it cannot be bought
        // again.
        Assert.False(shop.transform.Find("survivor_kit").GetComponent<IAPButton>().enabled);
    }

    [Fact]
    public void PackageInfoListsThePackageAndBuysFromThePanel()
    {
        InGame();
        IAPSWindow shop = Shop("coins_small");
        Transform package = shop.transform.Find("coins_small");
        Button info = World.Child<Button>(package.gameObject, "Info");
        info.gameObject.AddComponent<IAPInfoButton>();
        PackageInfoPanel panel = World.Make<PackageInfoPanel>("Package info");
        panel.gameObject.AddComponent<CanvasGroup>();
        foreach (string field in new[] { "title", "text", "priceText" })
            World.Set(panel, field, World.Child<Text>(panel.gameObject, field));
        GameObject icons = new GameObject("Icons");
        icons.transform.SetParent(panel.transform, false);
        PackageInfoItemIcon icon = World.Child<PackageInfoItemIcon>(icons, "Icon");
        World.Set(icon, "image", World.Child<Image>(icon.gameObject, "Image"));
        World.Set(icon, "countText", World.Child<Text>(icon.gameObject, "Count"));
        icon.gameObject.AddComponent<Button>();
        Button buy = World.Child<Button>(panel.gameObject, "Buy");
        buy.onClick.AddListener(panel.Buy);
        panel.gameObject.SetActive(true);
        Host.Frame();
        int money = Player.Instance.Money;

        info.onClick.Invoke();
        // Title, price and description come from the store catalog for coins_small, and the icon's
        // count comes from the package's 500-money reward.
        Assert.Equal(new[] { "Handful of coins", "$0.99", "Money to spend at the traders." },
            new[] { "title", "priceText", "text" }.Select(x => World.Get<Text>(panel, x).text));
        Assert.Equal(new[] { "500" }, icons.GetComponentsInChildren<PackageInfoItemIcon>().Select(x => World.Get<Text>(x, "countText").text));
        StoreAccount.Pay("coins_small");
        buy.onClick.Invoke();
        Host.Frames(350);

        // Buying from the panel hides it (alpha 0) and grants the package like a direct purchase.
        Assert.Equal(0f, panel.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(money + 500, Player.Instance.Money);
    }

    [Fact]
    public void CategoryButtonShowsOnlyItsCategoryOfPackages()
    {
        Fresh();
        GameObject shop = new GameObject("Shop");
        ScrollRect scroll = World.Child<ScrollRect>(shop, "Packages");
        scroll.content = World.Child<RectTransform>(scroll.gameObject, "Content");
        scroll.gameObject.AddComponent<IAPScrollView>();
        var packages = new List<GameObject>();
        // Three packages, one of category Item and two of Money, all active before the category
        // button is pressed.
        foreach (string category in new[] { "Item", "Money", "Money" })
        {
            IAPCategoryItem package = World.Make<IAPCategoryItem>(category);
            World.Set(package, "categoryName", category);
            package.transform.SetParent(scroll.content, false);
            package.gameObject.SetActive(true);
            packages.Add(package.gameObject);
        }
        Button money = World.Child<Button>(shop, "Money");
        World.Set(money.gameObject.AddComponent<IAPCategoryButton>(), "categoryName", "Money");
        // Three frames let the scroll view and the category items start, so the button click finds
        // them.
        Host.Frames(3);

        money.onClick.Invoke();

        // Only the packages whose category matches the button's stay active; the Item package is
        // hidden.
        Assert.Equal(new[] { false, true, true }, packages.Select(x => x.activeSelf));
    }

    [Fact]
    public void PromoCodeRedeemedAtTheStoreIsKeptForThePromoButton()
    {
        Fresh();
        Program.RegisterResources();
        // Paying for survivor_kit before the listener starts makes the store report it as owned
        // when it initializes.
        StoreAccount.Pay("survivor_kit");
        GameObject menu = new GameObject("IAP menu listener");
        menu.AddComponent<IAPMenuListener>();
        Host.Frame();

        // Unity delays Destroy until the end of the frame, so a frame is run before PlayerPrefs is
        // read.
        Object.Destroy(menu);
        Host.Frame();

        // The owned product is stored under the listener's key as a JSON array for the promo
        // button to give out later.
        Assert.Equal(new[] { "survivor_kit" }, JsonConvert.DeserializeObject<string[]>(PlayerPrefs.GetString(IAPMenuListener.Key, "[]")));
    }

    [Fact]
    public void ShopPackagesShowTheCatalogAndTheOneTimeWarningOnlyOnNonConsumables()
    {
        Fresh();
        Program.RegisterResources();
        // Re-initializing the store manager after the resources are registered makes the buttons
        // below read the registered catalog.
        IAPButton.IAPButtonStoreManager.Instance.Reinit();
        var warnings = new List<GameObject>();
        var prices = new List<Text>();
        foreach (string id in new[] { "survivor_kit", "coins_small" })
        {
            IAPButton package = World.Make<IAPButton>(id);
            package.productId = id;
            package.priceText = new GameObject("Price").AddComponent<Text>();
            prices.Add(package.priceText);
            IAPWarningHandler warning = World.Make<IAPWarningHandler>("One-time warning");
            // Each warning is set to show for non-consumable products only; survivor_kit is one
            // and coins_small is not, so only the first warning stays active.
            World.Set(warning, "type", ProductType.NonConsumable);
            warning.transform.SetParent(package.transform, false);
            warning.gameObject.SetActive(true);
            warnings.Add(warning.gameObject);
            package.gameObject.SetActive(true);
        }

        Host.Frames(2);

        // Prices are filled from the catalog within the two frames run above.
        Assert.Equal(new[] { "$4.99", "$0.99" }, prices.ConvertAll(x => x.text));
        Assert.True(warnings[0].activeSelf);
        Assert.False(warnings[1].activeSelf);
    }

    [Fact]
    public void CloudUserPanelReportsTheSignedInPlayer()
    {
        Fresh();
        CloudUserPanel panel = World.Make<CloudUserPanel>("Cloud user");
        World.Set(panel, "image", panel.gameObject.AddComponent<RawImage>());
        Text name = new GameObject("Name").AddComponent<Text>();
        World.Set(panel, "nameText", name);
        var states = new List<bool>();
        World.Get<UnityEvent>(panel, "onLoggedIn").AddListener(() => states.Add(true));
        World.Get<UnityEvent>(panel, "onNotLoggedIn").AddListener(() => states.Add(false));
        panel.gameObject.SetActive(true);
        // With nobody signed in, 60 frames must produce exactly one not-logged-in report and no
        // repeats.
        Host.Frames(60);
        Assert.Equal(new[] { false }, states);

        // After signing in, the panel raises logged-in once and shows the account name.
        GameServicesAccount.SignIn("Ranger");
        Host.Frames(50);

        Assert.Equal(new[] { false, true }, states);
        Assert.Equal("Ranger", name.text);
    }

    // ---- rules ----

    [Fact]
    public void SaveNameCheckRefusesEmptySpacedAndAccentedNames()
    {
        // Fresh rather than InGame is enough: the window is opened only to run its name check, and
        // no save is made.
        Fresh();
        CloudSaveLoadWindow window = Open(CloudButton(true));
        var verdicts = new List<bool>();
        World.Get<UnityEvent>(window, "onValidName").AddListener(() => verdicts.Add(true));
        World.Get<UnityEvent>(window, "onInvalidName").AddListener(() => verdicts.Add(false));
        InputField name = World.Get<InputField>(window, "saveNameInputField");

        // Each assignment to the field's text runs the check once. Letters, digits, hyphen and
        // underscore pass; an empty name, a space, an accented letter or a slash fails.
        foreach (string text in new[] { "Camp-1_b", "", "camp 1", "caf\u00e9", "camp/1" })
            name.text = text;

        Assert.Equal(new[] { true, false, false, false, false }, verdicts);
    }

    [Fact]
    public void WithNobodySignedInTheCloudListsNothing()
    {
        InGame();

        // Without a sign-in, the create attempt lists nothing, hides the progress window again and
        // logs the not-signed-in error.
        CloudSaveLoadWindow window = Open(CloudButton(true));
        CreateSave(window, "camp_1");

        Assert.Empty(Listed(window));
        Assert.Equal(0f, World.Get<CanvasGroup>(window, "progressWindowCanvasGroup").alpha);
        Assert.Contains("Error: Error fetching games! The user is not signed in", Debug.Logged);
    }

    [Fact]
    public void UnpaidPurchaseIsDeclinedAndGrantsNothing()
    {
        InGame();
        IAPSWindow shop = Shop("coins_small");
        int money = Player.Instance.Money;

        // No Pay call, so the store declines: money is unchanged, no IAP save is made and the
        // decline reason is logged.
        Buy(shop, "coins_small");

        Assert.Equal(money, Player.Instance.Money);
        Assert.False(PlayerSaveManager.HasSave(SaveInfo.IAPName));
        Assert.Contains("Log: Purchase of coins_small failed: PaymentDeclined", Debug.Logged);
    }


    [Fact]
    public void WithoutAPaymentTheStoreDeliversNothingToKeep()
    {
        // Unlike the promo-code fact, nothing is paid, so the listener initializes and logs that
        // it did but never writes its PlayerPrefs key.
        Fresh();
        Program.RegisterResources();
        GameObject menu = new GameObject("IAP menu listener");
        menu.AddComponent<IAPMenuListener>();
        Host.Frame();

        Object.Destroy(menu);
        Host.Frame();

        Assert.False(PlayerPrefs.HasKey(IAPMenuListener.Key));
        Assert.Contains("Log: IAP menu listener initialized", Debug.Logged);
    }

    [Fact]
    public void LicenceStaysRefusedCheckAfterCheck()
    {
        Fresh();
        var answers = new List<bool>();

        // Each call delivers its answer through the callback, one frame later at most; both
        // answers are false because the service refuses every check.
        LicenceChecker.UpdateLicenceCheck(answers.Add);
        Host.Frame();
        LicenceChecker.UpdateLicenceCheck(answers.Add);
        Host.Frame();

        Assert.Equal(new[] { false, false }, answers);
        Assert.False(LicenceChecker.AccessAllowed);
    }
}
