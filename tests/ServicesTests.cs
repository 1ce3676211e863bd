using System.Collections.Generic;
using EasyMobile;
using GalteVel;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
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
    private static ActionNode Node(NodeLayer layer)
    {
        ActionNode node = layer.CreateNode<ActionNode>();
        node.SetEnterBehaviour<SingleNodeEnterBehaviour>().SetNodeEnter<NodeEnter>();
        node.SetExitBehaviour<SingleNodeExitBehaviour>().SetNodeExit<MultiTransitionsNodeExit>();
        node.SetActionsBehaviour<MultiActionsNodeBehaviour>();
        return node;
    }

    private static void WhenLicensed(StateMachine machine, ActionNode from, ActionNode to, bool allowed)
    {
        NodeExit exit = ((SingleNodeExitBehaviour)from.NodeExitBehaviour).NodeExit;
        exit.Connect<ConditionalTransition>(((SingleNodeEnterBehaviour)to.NodeEnterBehaviour).NodeEnter);
        IsLicensed condition = machine.CreateStateMachineObject<IsLicensed>();
        World.Set(condition, "shouldBeAllowed", allowed);
        World.Get<List<Condition>>(exit.GetTransition(exit.TransitionsCount - 1), "conditions").Add(condition);
    }

    private static void Fresh()
    {
        World.Fresh();
        StoreAccount.Clear();
        GameServicesAccount.SignOut();
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    /// <summary>A game started from the main menu, in its first level, with the store's catalog.</summary>
    private static void InGame()
    {
        ItemsTests.StartGame(true).OnNewGameClick();
        Host.Frames(100);
        StoreAccount.Clear();
        GameServicesAccount.SignOut();
    }

    /// <summary>The shop window with its bought panel and one package per product, each giving money.</summary>
    private static IAPSWindow Shop(params string[] productIds)
    {
        GameObject shop = new GameObject("Shop");
        shop.SetActive(false);
        IAPBoughtWindow bought = Child<IAPBoughtWindow>(shop, "Bought");
        bought.gameObject.SetActive(false);
        bought.gameObject.AddComponent<PlayableDirector>();
        foreach (string name in new[] { "Template", "Rolling" })
        {
            IAPSItemPanel panel = Child<IAPSItemPanel>(bought.gameObject, name);
            panel.gameObject.AddComponent<PlayableDirector>();
            World.Set(panel, "countText", Child<Text>(panel.gameObject, "Count"));
            World.Set(panel, "image", Child<Image>(panel.gameObject, "Icon"));
            World.Set(bought, "panel", panel);
        }
        World.Set(bought, "panelBackground", Child<RectTransform>(bought.gameObject, "Background"));
        bought.gameObject.SetActive(true);
        IAPSWindow window = shop.AddComponent<IAPSWindow>();
        World.Set(window, "boughtPanel", bought);
        foreach (string id in productIds)
        {
            Button button = Child<Button>(shop, id);
            button.gameObject.SetActive(false);
            IAPButton iap = button.gameObject.AddComponent<IAPButton>();
            iap.productId = id;
            iap.priceText = Child<Text>(button.gameObject, "Price");
            IAPHandler handler = button.gameObject.AddComponent<IAPHandler>();
            handler.Iaps.Add(new IAPHandler.IAPInfo { type = IAPHandler.IAPInfo.Type.Money, count = 500 });
            button.gameObject.SetActive(true);
        }
        shop.SetActive(true);
        Host.Frames(2);
        window.SetState(true);
        return window;
    }

    private static void Buy(IAPSWindow shop, string productId)
    {
        shop.transform.Find(productId).GetComponent<Button>().onClick.Invoke();
        Host.Frames(350);
    }

    // ---- jobs ----

    [Fact]
    public void CheckLicenceNodeHoldsUntilTheServiceAnswersThenTakesTheRefusedWay()
    {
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

        runtime.Update();
        Assert.False(LicenceChecker.LicenseChecked);
        Assert.Equal(checking.ID, runtimeLayer.CurrentNode.OriginalID);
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

        StoreAccount.Pay("coins_small");
        Buy(shop, "coins_small");

        Assert.Equal(money + 500, Player.Instance.Money);
        Assert.True(PlayerSaveManager.HasSave(SaveInfo.IAPName));
        Assert.True(PlayerSaveManager.IsPurchasingPlayer);
    }

    [Fact]
    public void PromoCodeRedeemedAtTheStoreIsKeptForThePromoButton()
    {
        Fresh();
        Program.RegisterResources();
        StoreAccount.Pay("survivor_kit");
        GameObject menu = new GameObject("IAP menu listener");
        menu.AddComponent<IAPMenuListener>();
        Host.Frame();

        Object.Destroy(menu);
        Host.Frame();

        Assert.Equal(new[] { "survivor_kit" }, JsonConvert.DeserializeObject<string[]>(PlayerPrefs.GetString(IAPMenuListener.Key, "[]")));
    }

    [Fact]
    public void ShopPackagesShowTheCatalogAndTheOneTimeWarningOnlyOnNonConsumables()
    {
        Fresh();
        Program.RegisterResources();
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
            World.Set(warning, "type", ProductType.NonConsumable);
            warning.transform.SetParent(package.transform, false);
            warning.gameObject.SetActive(true);
            warnings.Add(warning.gameObject);
            package.gameObject.SetActive(true);
        }

        Host.Frames(2);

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
        Host.Frames(60);
        Assert.Equal(new[] { false }, states);

        GameServicesAccount.SignIn("Ranger");
        Host.Frames(50);

        Assert.Equal(new[] { false, true }, states);
        Assert.Equal("Ranger", name.text);
    }

    // ---- rules ----

    [Fact]
    public void UnpaidPurchaseIsDeclinedAndGrantsNothing()
    {
        InGame();
        IAPSWindow shop = Shop("coins_small");
        int money = Player.Instance.Money;

        Buy(shop, "coins_small");

        Assert.Equal(money, Player.Instance.Money);
        Assert.False(PlayerSaveManager.HasSave(SaveInfo.IAPName));
        Assert.Contains("Log: Purchase of coins_small failed: PaymentDeclined", Debug.Logged);
    }


    [Fact]
    public void WithoutAPaymentTheStoreDeliversNothingToKeep()
    {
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

        LicenceChecker.UpdateLicenceCheck(answers.Add);
        Host.Frame();
        LicenceChecker.UpdateLicenceCheck(answers.Add);
        Host.Frame();

        Assert.Equal(new[] { false, false }, answers);
        Assert.False(LicenceChecker.AccessAllowed);
    }
}
