/*
 * Exercises the dialogue system on a scripted host. Helpers build a dialogue window, a player, a
 * trader NPC and dialogue blueprints node by node. Tests either clone a blueprint into a runtime
 * machine and drive it with Update calls and Host frames, or load the Market scene, where a
 * one-shot quest machine force-starts the trader's talk. Tests then click buttons through onClick
 * and check the window's texts, the runtime's current node and the player's dialogue records. Each
 * test begins with World.Fresh, directly or through Market.
 */
using System.Collections.Generic;
using GalteVel;
using GalteVelDialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogueTests
{
    // ---- the scene's dialogue window and a dialogue as the editor leaves it ----

    internal static MainDialogueWindow Window()
    {
        new GameObject("Dialogue windows").AddComponent<DialogueWindowsManager>();
        MainDialogueWindow window = World.Make<MainDialogueWindow>("Main dialogue");
        window.GetComponent<CanvasGroup>().alpha = 0f;
        World.Set(window, "authorText", World.Child<Text>(window.gameObject, "Author"));
        World.Set(window, "statementText", World.Child<Text>(window.gameObject, "Statement"));
        World.Set(window, "variantsPanel", World.Child<RectTransform>(window.gameObject, "Variants"));
        // The variant prefab carries a Label text child; tests read each offered answer's text
        // through GetComponentInChildren<Text> on the cloned buttons.
        Button variant = new GameObject("Variant prefab").AddComponent<Button>();
        World.Child<Text>(variant.gameObject, "Label");
        World.Set(window, "variantPrefab", variant);
        GameObject bottom = World.Child<RectTransform>(window.gameObject, "Bottom buttons").gameObject;
        World.Child<Button>(bottom, "Trade").gameObject.AddComponent<StartTradingButton>();
        World.Set(window, "bottomButtons", bottom);
        World.Set(window, "finishButton", World.Child<Button>(bottom, "Leave"));
        // The object is activated only after every field is set, so components that read them when
        // enabled find them filled.
        window.gameObject.SetActive(true);
        return window;
    }

    /// <summary>
    /// Creates a statement owned by the group with an English text only; other languages stay unset
    /// unless a test adds them.
    /// </summary>
    static DialogueTextStatement Say(DialogueStatementsGroup group, string text)
    {
        DialogueTextStatement statement = group.CreateSubObject<DialogueTextStatement>();
        statement.SetLocalization(text, SystemLanguage.English);
        return statement;
    }

    /// <summary>
    /// Each node gets a single enter, a dialogue exit behaviour that holds one exit per answer, and
    /// a multi-action behaviour. Answer, Greeting and the tests cast to exactly these types, so a
    /// different behaviour here would make those casts throw.
    /// </summary>
    static ActionNode Node(NodeLayer layer)
    {
        ActionNode node = layer.CreateNode<ActionNode>();
        node.SetEnterBehaviour<SingleNodeEnterBehaviour>().SetNodeEnter<NodeEnter>();
        node.SetExitBehaviour<DialogueNodeExitBehaviour>();
        node.SetActionsBehaviour<MultiActionsNodeBehaviour>();
        return node;
    }

    /// <summary>
    /// Adds one answer to a node: a new exit whose ShowVariant action offers the statement, joined
    /// by a plain Transition to the target node's enter. Passing null as the answer, as the waiting
    /// test does, yields an exit with no text.
    /// </summary>
    static void Answer(ActionNode from, DialogueStatement answer, ActionNode to)
    {
        DialogueNodeExit exit = ((DialogueNodeExitBehaviour)from.NodeExitBehaviour).AddExit<DialogueNodeExit>();
        World.Set(exit.CreateAction<ShowVariant>(), "statement", answer);
        exit.Connect<Transition>(((SingleNodeEnterBehaviour)to.NodeEnterBehaviour).NodeEnter);
    }

    /// <summary>
    /// Clones the blueprint onto a new object, points it at the window and names the default
    /// variant author "Player". Three frames let the first node's actions run before the caller
    /// asserts.
    /// </summary>
    static DialogueStateMachine Start(DialogueStateMachine blueprint, MainDialogueWindow window)
    {
        var runtime = (DialogueStateMachine)blueprint.Clone(new GameObject("Stranger"));
        runtime.SelectedWindow = window;
        runtime.DefaultVariantAuthor.SetLocalization("Player", SystemLanguage.English);
        Run(runtime, 3);
        return runtime;
    }

    /// <summary>
    /// Each frame updates the machine first and then advances the host by one frame.
    /// </summary>
    static void Run(StateMachine runtime, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            runtime.Update();
            Host.Frame();
        }
    }

    /// <summary>
    /// Returns the variant buttons in child order; the talk test expects that order to match the
    /// order of the Answer calls.
    /// </summary>
    static Button[] Offered(MainDialogueWindow window)
    {
        return World.Get<RectTransform>(window, "variantsPanel").GetComponentsInChildren<Button>();
    }

    /// <summary>
    /// The runtime is a clone, so its nodes are matched to blueprint nodes by OriginalID against
    /// the blueprint node's ID.
    /// </summary>
    static Node Current(StateMachine runtime) => runtime.GetStateMachineObject<ActionsLayer>().CurrentNode;

    static Localization.LocalizedStringBundle Named(string name)
    {
        return new Localization.LocalizedStringBundle(new[] { new Localization.LocalizedString(name, SystemLanguage.English) });
    }

    /// <summary>The player as the talk reads it: name, weapon holder and dialogue history.</summary>
    static Player ThePlayer()
    {
        Player player = World.Make<Player>("Player");
        // The talk's author line shows this name; the main talk test expects "Player" there once
        // the player's answer is chosen.
        World.Set(player, "playerName", Named("Player"));
        World.Set(player, "weaponHolder", player.gameObject.AddComponent<PlayerWeapon>());
        // The holder's Info keeps per-NPC dialogue counts, which the Market tests read.
        player.gameObject.AddComponent<DialogueInfoHolder>();
        // Registered as the Singleton instance, so dialogue code that looks up the player reaches
        // this one.
        Singleton<Player>.instance = player;
        return player;
    }

    /// <summary>
    /// The same id serves as the object name, the state saver key and the SceneObject id. Market's
    /// ForceStartDialogue finds the trader by "trader", and the save test uses "farmer" so that
    /// saved changes meet the NPC.
    /// </summary>
    static NPC Trader(DialogueStateMachine dialogue, string id = "trader")
    {
        NPCStateSaver saver = World.Make<NPCStateSaver>(id);
        World.Set(saver, "key", id);
        World.Set(saver.gameObject.AddComponent<SceneObject>(), "id", id);
        NPC npc = saver.gameObject.AddComponent<NPC>();
        World.Set(npc, "dialogue", dialogue);
        World.Set(npc, "m_name", Named("Trader"));
        saver.gameObject.SetActive(true);
        return npc;
    }

    /// <summary>
    /// The trader's talk: the greeting node shows "What do you need?" and offers "Show me your
    /// goods" and "Goodbye", which lead to the trade and farewell nodes. Neither of those two nodes
    /// has actions or exits. The farewell node goes to the caller so tests can check where
    /// "Goodbye" leads.
    /// </summary>
    static DialogueStateMachine Greeting(out ActionNode farewell)
    {
        var blueprint = StateMachine.CreateStateMachine<DialogueStateMachine>();
        ActionsLayer layer = blueprint.GetStateMachineObject<ActionsLayer>();
        var texts = blueprint.VariablesGroup.CreateSubObject<DialogueStatementsGroup>();
        ActionNode greeting = Node(layer), trade = Node(layer);
        farewell = Node(layer);
        World.Set(((MultiActionsNodeBehaviour)greeting.ActionsBehaviour).CreateAction<ShowStatement>(), "statement", Say(texts, "What do you need?"));
        Answer(greeting, Say(texts, "Show me your goods"), trade);
        Answer(greeting, Say(texts, "Goodbye"), farewell);
        return blueprint;
    }

    // ---- jobs ----

    /// <summary>The market scene, and a quest node that forces the trader's talk with the player.</summary>
    static void Market(out MainDialogueWindow window, out Player player, out NPC trader, out ActionNode farewell, System.Action more = null)
    {
        World.Fresh();
        // Initialize-on-load methods of the game assembly run before the scene loads, as they
        // would at player start.
        Host.RunInitializeOnLoadMethods(typeof(SceneObject).Assembly);
        // Out parameters cannot be assigned inside a lambda, so the scene builder fills these
        // locals and they are copied out after loading.
        MainDialogueWindow w = null;
        Player p = null;
        NPC t = null;
        ActionNode f = null;
        Host.RegisterScene("Market", () =>
        {
            new GameObject("Time").AddComponent<TimeCounter>();
            w = Window();
            p = ThePlayer();
            t = Trader(Greeting(out f));
            // Extra scene content, such as a bare UIManager or the full Shop screen.
            more?.Invoke();
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Market");
        // One frame lets the registered builder run, so the locals are set before they are copied
        // out.
        Host.Frame();
        window = w;
        player = p;
        trader = t;
        farewell = f;
        // A one-node quest whose ForceStartDialogue targets the scene object "trader". One Update
        // on its clone runs the action, and two frames let the talk open.
        StateMachine quest = StateMachine.CreateStateMachine<StateMachine>();
        var talk = ((MultiActionsNodeBehaviour)Node(quest.GetStateMachineObject<ActionsLayer>()).ActionsBehaviour).CreateAction<ForceStartDialogue>();
        var npc = new SceneObjectReference();
        World.Set(npc, "id", "trader");
        World.Set(talk, "npc", npc);
        quest.Clone(new GameObject("Quest holder")).Update();
        Host.Frames(2);
    }

    /// <summary>The shop screen with the player's screens (inventory, equipment) that it fills.</summary>
    static void Shop()
    {
        PlayerTests.Screens();
        // The inventory holder starts as an empty list.
        World.Set(Inventory.Instance, "m_holder", new List<BaseItem>());
        new GameObject("Audio").AddComponent<AudioManager>();
        UIManager ui = World.Make<UIManager>("UI");
        Window shop = World.Make<Window>("Shop");
        shop.gameObject.AddComponent<CanvasGroup>();
        // The shop window and the UI manager fields are filled by name with freshly made children;
        // the UI manager is activated last, once all of them are set.
        foreach (string field in new[] { "dealButton", "closeButton" })
            World.Set(shop, field, World.Child<Button>(shop.gameObject, field));
        foreach (string field in new[] { "buyPrice", "sellPrice" })
            World.Set(shop, field, World.Child<Text>(shop.gameObject, field));
        shop.gameObject.SetActive(true);
        World.Set(ui, "shopWindow", shop);
        foreach (string field in new[] { "allBuyItems", "itemsForBuy", "allSaleItems", "itemsForSale" })
            World.Set(ui, field, World.Child<CellHolder>(ui.gameObject, field));
        ui.gameObject.SetActive(true);
    }

    [Fact]
    public void CountingADialogueNeverPlayedAddsNoEntry()
    {
        Market(out MainDialogueWindow window, out Player player, out NPC trader, out ActionNode farewell, () => new GameObject("UI").AddComponent<UIManager>());
        DialogueInfoHolder.DialogueInfo info = player.GetComponent<DialogueInfoHolder>().Info;

        // Asking for a dialogue id never played gives 0. With null as the id, the count is 1, the
        // one forced talk.
        Assert.Equal(0, info.GetDialoguesCount("trader", "never played"));
        Assert.Equal(1, info.GetDialoguesCount("trader", null));
    }

    [Fact]
    public void ForcedStartOpensTheTradersTalkWithItsLineTheAnswerLeadsOnAndTheLeaveButtonEndsIt()
    {
        Market(out MainDialogueWindow window, out Player player, out NPC trader, out ActionNode farewell, () => new GameObject("UI").AddComponent<UIManager>());

        // Nothing in this talk sets a trade state, so the bottom buttons stay active.
        Assert.True(window.IsVisible);
        Assert.True(World.Get<GameObject>(window, "bottomButtons").activeSelf);
        Assert.Equal(1, player.GetComponent<DialogueInfoHolder>().Info.GetDialoguesCount("trader", trader.Dialogue.DialogueID));
        Assert.Equal("Trader", World.Get<Text>(window, "authorText").text);
        Assert.Equal("What do you need?", World.Get<Text>(window, "statementText").text);
        Button[] offered = Offered(window);
        Assert.Equal(new[] { "Show me your goods", "Goodbye" }, System.Array.ConvertAll(offered, x => x.GetComponentInChildren<Text>().text));
        // Clicking "Goodbye", the second button, takes the farewell exit. Two frames let the
        // transition finish before the current node and author line are checked.
        offered[1].onClick.Invoke();
        Host.Frames(2);
        Assert.Equal(farewell.ID, Current(trader.RuntimeStateMachine).OriginalID);
        Assert.Equal("Player", World.Get<Text>(window, "authorText").text);

        // Leave closes the window and clears the trader's runtime machine, unlike closing the shop
        // in the next test.
        World.Get<Button>(window, "finishButton").onClick.Invoke();

        Assert.False(window.IsVisible);
        Assert.Null(trader.RuntimeStateMachine);
    }

    [Fact]
    public void TradeButtonOfTheTalkOpensTheTradersShopAndClosingItReturnsToTheTalk()
    {
        Market(out MainDialogueWindow window, out _, out NPC trader, out _, Shop);

        // The trade button found among the window's children opens the shop for the talk's NPC and
        // hides the dialogue window.
        window.GetComponentInChildren<StartTradingButton>().GetComponent<Button>().onClick.Invoke();

        Assert.Same(trader, UIManager.Instance.CurrentShopNPC);
        Assert.False(window.IsVisible);
        // Closing the shop shows the window again, and the talk's runtime is still alive.
        UIManager.Instance.CloseShop();
        Assert.True(window.IsVisible);
        Assert.NotNull(trader.RuntimeStateMachine);
    }

    [Fact]
    public void ShowWindowAndSetTradeStateNodesShowTheWindowWithoutTrading()
    {
        World.Fresh();
        MainDialogueWindow window = Window();
        var blueprint = StateMachine.CreateStateMachine<DialogueStateMachine>();
        ActionNode quarrel = Node(blueprint.GetStateMachineObject<ActionsLayer>());
        ((MultiActionsNodeBehaviour)quarrel.ActionsBehaviour).CreateAction<ShowWindowAction>();
        World.Set(((MultiActionsNodeBehaviour)quarrel.ActionsBehaviour).CreateAction<SetTradeState>(), "state", false);

        Start(blueprint, window);

        Assert.True(window.IsVisible);
        Assert.False(World.Get<GameObject>(window, "bottomButtons").activeSelf);
    }

    [Fact]
    public void DialogueAndMarkupGivenToAnAbsentCharacterWaitInTheSaveUntilItComes()
    {
        World.Fresh();
        // The save manager is reloaded, and DialogueSaveData's private static dialogues field is
        // set to null through reflection before the quest writes into it.
        PlayerSaveManager.Reload();
        typeof(DialogueSaveData).GetField("dialogues", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        DialogueStateMachine harvestTalk = Greeting(out _);
        Resources.Register("Dialogues/Harvest talk", harvestTalk);
        // No NPC with id "farmer" exists yet. The quest's single node both changes the dialogue
        // and sets a 1.5 markup for that id.
        StateMachine quest = StateMachine.CreateStateMachine<StateMachine>();
        StringVariable farmer = quest.VariablesGroup.CreateSubObject<StringVariable>();
        World.Set(farmer, "value", "farmer");
        FloatVariable markup = quest.VariablesGroup.CreateSubObject<FloatVariable>();
        World.Set(markup, "value", 1.5f);
        var node = (MultiActionsNodeBehaviour)Node(quest.GetStateMachineObject<ActionsLayer>()).ActionsBehaviour;
        var change = node.CreateAction<TheSunGalteVel.ChangeDialogue>();
        World.Set(change, "charactedId", farmer);
        World.Set(change, "dialogue", harvestTalk);
        var price = node.CreateAction<SetMarkup>();
        World.Set(price, "charactedId", farmer);
        World.Set(price, "markup", markup);
        quest.Clone(new GameObject("Quest holder")).Update();

        EventManager.Instance.SaveGame();
        // The farmer only appears after the save. It is built with another dialogue, yet the test
        // expects it to pick up both waiting changes.
        NPC comes = Trader(Greeting(out _), "farmer");

        Assert.Same(harvestTalk, comes.Dialogue);
        Assert.Equal(1.5f, comes.Markup);
    }

    [Fact]
    public void DialogueChangeWithAnEmptyCharacterIdGoesToTheOwnerNPC()
    {
        World.Fresh();
        DialogueStateMachine harvestTalk = Greeting(out _);
        NPC farmer = Trader(Greeting(out _), "farmer");
        StateMachine quest = StateMachine.CreateStateMachine<StateMachine>();
        StringVariable noId = quest.VariablesGroup.CreateSubObject<StringVariable>();
        // An empty character id; the quest is cloned onto the farmer's own object, so the change
        // is expected to reach the NPC that owns the machine.
        World.Set(noId, "value", "");
        var change = ((MultiActionsNodeBehaviour)Node(quest.GetStateMachineObject<ActionsLayer>()).ActionsBehaviour).CreateAction<TheSunGalteVel.ChangeDialogue>();
        World.Set(change, "charactedId", noId);
        World.Set(change, "dialogue", harvestTalk);
        quest.Clone(farmer.gameObject).Update();

        Assert.Same(harvestTalk, farmer.Dialogue);
    }

    // ---- rules ----

    [Fact]
    public void WithoutAPickTheDialogueWaitsAndAnAnswerWithoutTextIsNeverOffered()
    {
        World.Fresh();
        MainDialogueWindow window = Window();
        var blueprint = StateMachine.CreateStateMachine<DialogueStateMachine>();
        ActionsLayer layer = blueprint.GetStateMachineObject<ActionsLayer>();
        var texts = blueprint.VariablesGroup.CreateSubObject<DialogueStatementsGroup>();
        ActionNode question = Node(layer), yes = Node(layer), silent = Node(layer);
        // The answer with a null statement is added first, so the single offered button must be
        // the "Yes" answer.
        Answer(question, null, silent);
        Answer(question, Say(texts, "Yes"), yes);

        DialogueStateMachine runtime = Start(blueprint, window);
        // Twenty more frames with no click leave the machine on the question node; it does not
        // move on alone.
        Run(runtime, 20);

        Assert.Equal(question.ID, Current(runtime).OriginalID);
        Button only = Assert.Single(Offered(window));
        only.onClick.Invoke();
        Run(runtime, 2);
        Assert.Equal(yes.ID, Current(runtime).OriginalID);
    }

    [Fact]
    public void StatementsFollowTheLanguagesOfTheirGroup()
    {
        World.Fresh();
        var blueprint = StateMachine.CreateStateMachine<DialogueStateMachine>();
        var texts = blueprint.VariablesGroup.CreateSubObject<DialogueStatementsGroup>();
        DialogueTextStatement hello = Say(texts, "Hello");
        hello.SetLocalization("Privet", SystemLanguage.Russian);

        // Hello's Russian text goes with the removed language. German is added without any text
        // for it.
        texts.RemoveLanguage(SystemLanguage.Russian);
        texts.AddLanguage(SystemLanguage.German);
        // The current language is global state; with Russian gone, the test expects the English
        // text.
        Localization.LocalizationManager.CurrentLanguage = SystemLanguage.Russian;

        Assert.Equal("Hello", hello.Localized);
        Localization.LocalizationManager.CurrentLanguage = SystemLanguage.German;
        // German exists in the group but hello has no text for it, so the empty string comes back.
        Assert.Equal(string.Empty, hello.Localized);
    }
}
