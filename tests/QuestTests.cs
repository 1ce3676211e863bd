/*
 * Exercises the quest system. Helpers register a "Village" database with a rats quest part and a
 * kill counter, and build a rat hunt whose first node opens that part with a message. The hunt's
 * exit waits until more than two rats are killed. Holder resets the saves and creates the player's
 * quest holder. Tests start quests through story machines or on the holder, change database
 * values, advance Host frames, then check active and completed lists, part states and the dialogue
 * window. Several tests also check what survives SaveGame, destroying the holder and creating a
 * new one.
 */
using System.Collections.Generic;
using GalteVel;
using GalteVelDialogueSystem;
using Localization;
using QuestSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StateMachineTests;

public class QuestTests
{
    // ---- a village database, a rat hunt quest and the player's quest holder ----

    static DatabaseVaribleReference Ref(GalteVelDatabase database, string id)
    {
        var reference = new DatabaseVaribleReference();
        World.Set(reference, "database", database);
        World.Set(reference, "id", id);
        return reference;
    }

    internal static GalteVelDatabase Village()
    {
        var database = ScriptableObject.CreateInstance<GalteVelDatabase>();
        World.Set(database, "id", "Village");
        // "rats" is the rat hunt's part state and "rats killed" the kill counter starting at 0.
        // Tests read both back through the holder's GetDatabase("Village"), not through this
        // object.
        database["rats"] = new QuestPartStateVariable();
        database["rats killed"] = new IntegerDatabaseVariable(0);
        Resources.Register("Galtevel databases/Village", database);
        return database;
    }

    /// <summary>The hunt ends once more than two rats are killed.</summary>
    static void AfterKills(StateMachine quest, GalteVelDatabase village, ActionNode from, ActionNode to)
    {
        // The cast needs the node's exit behaviour to be single, as Node from StateMachineTests
        // makes it. The exit's first transition is conditional.
        NodeExit exit = ((SingleNodeExitBehaviour)from.NodeExitBehaviour).NodeExit;
        exit.Connect<ConditionalTransition>(((SingleNodeEnterBehaviour)to.NodeEnterBehaviour).NodeEnter);
        var kills = quest.CreateStateMachineObject<CheckInteraction>();
        World.Set(kills, "variable", Ref(village, "rats killed"));
        // Greater than a count of 2: two kills keep the hunt waiting, three let it move to the end
        // node.
        World.Set(kills, "compareType", CheckInteraction.CompareType.Greater);
        World.Set(kills, "count", 2);
        // The condition goes on transition 0, the one just connected.
        World.Get<List<Condition>>(exit.GetTransition(0), "conditions").Add(kills);
    }

    /// <summary>Hunt: the rats part opens with a message in the main dialogue window; then an end node.</summary>
    internal static QuestStateMachine RatHunt(GalteVelDatabase village, out ActionNode end)
    {
        var quest = StateMachine.CreateStateMachine<QuestStateMachine>();
        Resources.Register("Quests/Rat hunt", quest);
        // The quest's one sub part, controlled by the "rats" variable. Its English text "Kill the
        // rats" is what the quest log test finds in the description.
        var part = new QuestStateMachine.QuestSubPart
        {
            ControlingVariable = Ref(village, "rats"),
            Variables = new List<DatabaseVaribleReference>(),
            SubPartText = new LocalizedStringBundle(new[] { new LocalizedString("Kill the rats", SystemLanguage.English) })
        };
        World.Set(quest, "questsMailstones", new List<QuestStateMachine.QuestSubPart> { part });
        ActionsLayer layer = quest.GetStateMachineObject<ActionsLayer>();
        ActionNode hunt = Node(layer);
        end = Node(layer);
        var message = quest.CreateStateMachineObject<DialogueTextStatement>();
        message.SetLocalization("The cellar is full of rats", SystemLanguage.English);
        // The window type is given by MainDialogueWindow's assembly-qualified name, so the opening
        // message is expected in the main dialogue window.
        var window = new DialogueWindowTypeReference();
        World.Set(window, "typeName", typeof(MainDialogueWindow).AssemblyQualifiedName);
        // Entering the hunt node sets the part to NotComplete and shows the cellar message.
        var open = Act<SetQuestPartStateDatabaseVariable>(hunt);
        World.Set(open, "variable", Ref(village, "rats"));
        World.Set(open, "newState", QuestPartState.NotComplete);
        World.Set(open, "dialogueWindowType", window);
        World.Set(open, "messageToShow", message);
        AfterKills(quest, village, hunt, end);
        return quest;
    }

    /// <summary>A new game: the saves of this world's folder and the quests of this world's Resources.</summary>
    internal static PlayerQuestsHolder Holder()
    {
        // The save manager is reloaded, and QuestHolderSerializedData's private static
        // availableQuests field is set to null through reflection before the holder is made.
        PlayerSaveManager.Reload();
        typeof(QuestHolderSerializedData).GetField("availableQuests", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // The item database file is written into this world's data path before the ItemDatabase
        // component is created.
        ItemDatabaseFile.Make(World.DataPath);
        new GameObject("Item database").AddComponent<ItemDatabase>();
        PlayerQuestsHolder holder = new GameObject("Quests").AddComponent<PlayerQuestsHolder>();
        // Ten frames give the new holder time to start before tests use it.
        Host.Frames(10);
        return holder;
    }

    internal static void Run(StateMachine blueprint)
    {
        // Clones the blueprint onto a new object and updates it once, so the first node's actions
        // run right away.
        blueprint.Clone(new GameObject("Story")).Update();
    }

    /// <summary>
    /// Sets the kill counter directly, standing in for actual kills; the hunt's condition reads
    /// this value.
    /// </summary>
    static void KillRats(int count) => ((IntegerDatabaseVariable)PlayerQuestsHolder.Instance.GetDatabase("Village")["rats killed"]).Value = count;

    static QuestPartState Rats() => ((QuestPartStateVariable)PlayerQuestsHolder.Instance.GetDatabase("Village")["rats"]).State;

    // ---- jobs ----

    [Fact]
    public void StartedQuestOpensItsPartCompletesAndIsRememberedAfterLoading()
    {
        World.Fresh();
        MainDialogueWindow window = DialogueTests.Window();
        GalteVelDatabase village = Village();
        QuestStateMachine hunt = RatHunt(village, out ActionNode end);
        // The end node marks the part Complete and then completes the quest.
        var done = Act<SetQuestPartStateDatabaseVariable>(end);
        World.Set(done, "variable", Ref(village, "rats"));
        World.Set(done, "newState", QuestPartState.Complete);
        Act<CompleteQuest>(end);
        PlayerQuestsHolder holder = Holder();
        StateMachine story = StateMachine.CreateStateMachine<StateMachine>();
        World.Set(Act<StartQuest>(Node(story.GetStateMachineObject<ActionsLayer>())), "quest", hunt);

        Run(story);
        Host.Frames(30);

        Assert.True(holder.HasActiveQuest(hunt));
        Assert.Equal(QuestPartState.NotComplete, Rats());
        Assert.True(window.IsVisible);
        Assert.Equal("The cellar is full of rats", World.Get<Text>(window, "statementText").text);
        // Three kills pass the "greater than 2" condition; sixty frames let the transition and the
        // end node's actions run.
        KillRats(3);
        Host.Frames(60);
        Assert.False(holder.HasActiveQuest(hunt));
        Assert.True(holder.HasCompletedQuest(hunt));
        Assert.Equal(QuestPartState.Complete, Rats());

        EventManager.Instance.SaveGame();
        // The holder is destroyed and one frame passes before the new holder is made; ten frames
        // then let it load from the save.
        Object.Destroy(holder.gameObject);
        Host.Frame();
        PlayerQuestsHolder loaded = new GameObject("Quests").AddComponent<PlayerQuestsHolder>();
        Host.Frames(10);

        Assert.True(loaded.HasCompletedQuest(hunt));
        Assert.Equal(QuestPartState.Complete, Rats());
    }

    [Fact]
    public void HandingInAnyItemsTakesOnlyWhatTheCountStillNeeds()
    {
        World.Fresh();
        GalteVelDatabase village = Village();
        Holder();
        Program.RegisterResources();
        Program.Persistent();
        Host.Frames(5);
        // Starting from one kill with a target of 3, the hand-in needs two more items, taken from
        // Bandage and Bread.
        KillRats(1);
        var handIn = ScriptableObject.CreateInstance<RemoveAnyItemFromInventory>();
        World.Set(handIn, "itemsToRemove", new List<ItemReference> { new ItemReference { PrefabName = "Bandage" }, new ItemReference { PrefabName = "Bread" } });
        World.Set(handIn, "targetCount", 3);
        World.Set(handIn, "variableToAdd", Ref(village, "rats killed"));

        // OnEnter is called directly with no state machine.
        handIn.OnEnter(null);

        // The counts asserted are what remains of each kind, and the counter ends exactly at the
        // target of 3.
        Assert.Equal(1, Inventory.Instance.GetItem("Bandage").Count);
        Assert.Equal(2, Inventory.Instance.GetItem("Bread").Count);
        Assert.Equal(3, ((IntegerDatabaseVariable)PlayerQuestsHolder.Instance.GetDatabase("Village")["rats killed"]).Value);
    }

    [Fact]
    public void QuestLogListsTheActiveQuestAndItsDescriptionColoursThePartByItsState()
    {
        World.Fresh();
        DialogueTests.Window();
        GalteVelDatabase village = Village();
        QuestStateMachine hunt = RatHunt(village, out _);
        World.Set(hunt, "questName", new LocalizedStringBundle(new[] { new LocalizedString("Rat hunt", SystemLanguage.English) }));
        PlayerQuestsHolder holder = Holder();
        // The hunt is started on the holder directly, and thirty frames let its first node open
        // the part.
        holder.StartQuest(hunt);
        Host.Frames(30);
        new GameObject("Quests page").AddComponent<QuestsPage>();
        QuestDescriptionPanel description = World.Make<QuestDescriptionPanel>();
        description.gameObject.AddComponent<CanvasGroup>();
        World.Set(description, "questName", new GameObject("Name").AddComponent<Text>());
        World.Set(description, "questDescription", new GameObject("Description").AddComponent<Text>());
        description.gameObject.SetActive(true);
        QuestPalmtopItem item = World.Make<QuestPalmtopItem>("Quest item prefab");
        World.Set(item, "questName", new GameObject("Label").AddComponent<Text>());
        item.gameObject.AddComponent<Button>();
        item.gameObject.AddComponent<LayoutElement>().preferredHeight = 40f;
        QuestLogPanel log = World.Make<QuestLogPanel>();
        log.gameObject.AddComponent<RectTransform>();
        log.gameObject.AddComponent<VerticalLayoutGroup>();
        World.Set(log, "questItemPrefab", item.gameObject);
        World.Set(log, "rectToSetSize", log.transform);
        log.gameObject.SetActive(true);
        // Two frames let the log fill itself with an item made from the prefab.
        Host.Frames(2);

        // True includes inactive children, so the listed item's button is found even if it is not
        // active.
        Button listed = log.GetComponentInChildren<Button>(true);
        listed.onClick.Invoke();

        Assert.Equal("Rat hunt", World.Get<Text>(description, "questName").text);
        // A NotComplete part is shown in gray as an RGBA hex colour tag at the end of the
        // description.
        Assert.EndsWith("<color=#" + ColorUtility.ToHtmlStringRGBA(Color.gray) + ">Kill the rats</color>", World.Get<Text>(description, "questDescription").text);
    }

    [Fact]
    public void StoryWaitsForTheCompletedQuestThenFindsAndCountsTheTaggedObjects()
    {
        World.Fresh();
        DialogueTests.Window();
        QuestStateMachine hunt = RatHunt(Village(), out _);
        PlayerQuestsHolder holder = Holder();
        GameObject[] rats = new GameObject[2];
        for (int i = 0; i < rats.Length; i++)
        {
            Tag tag = World.Make<Tag>("Rat " + i);
            World.Set(tag, "objectTag", "rat of the cellar");
            tag.gameObject.SetActive(true);
            rats[i] = tag.gameObject;
        }
        // The story waits on its first node until the hunt is completed, then counts and finds the
        // objects tagged "rat of the cellar".
        StateMachine story = StateMachine.CreateStateMachine<StateMachine>();
        ActionsLayer layer = story.GetStateMachineObject<ActionsLayer>();
        ActionNode waiting = Node(layer), counting = Node(layer);
        NodeExit exit = ((SingleNodeExitBehaviour)waiting.NodeExitBehaviour).NodeExit;
        exit.Connect<ConditionalTransition>(((SingleNodeEnterBehaviour)counting.NodeEnterBehaviour).NodeEnter);
        HasQuest completed = story.CreateStateMachineObject<HasQuest>();
        World.Set(completed, "quest", hunt);
        World.Set(completed, "state", HasQuest.QuestState.Completed);
        World.Get<List<Condition>>(exit.GetTransition(0), "conditions").Add(completed);
        IntegerVariable count = story.VariablesGroup.CreateSubObject<IntegerVariable>();
        GameObjectVariable first = story.VariablesGroup.CreateSubObject<GameObjectVariable>();
        var counter = Act<GetObjectsWithQuestTagCount>(counting);
        World.Set(World.Get<StringVariable>(counter, "tag"), "value", "rat of the cellar");
        World.Set(counter, "target", count);
        var finder = Act<FindObjectWithQuestTag>(counting);
        World.Set(World.Get<StringVariable>(finder, "tag"), "value", "rat of the cellar");
        World.Set(finder, "target", first);
        // The story is cloned before the quest starts, so two updates while the quest is only
        // active must keep it waiting.
        StateMachine runtime = story.Clone(new GameObject("Story"));
        holder.StartQuest(hunt);
        Host.Frames(2);
        runtime.Update();
        runtime.Update();
        Assert.Equal(waiting.ID, runtime.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);

        holder.CompleteQuest(hunt);
        Host.Frames(2);
        // One update after completion runs the counting node's two actions.
        runtime.Update();

        // Variables are found in the clone by OriginalID; the finder is expected to return the
        // first tagged object made.
        Assert.Equal(2, runtime.Find<IntegerVariable>(x => x.OriginalID == count.ID).IntegerValue);
        Assert.Same(rats[0], runtime.Find<GameObjectVariable>(x => x.OriginalID == first.ID).GameObject);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TickLayerThatDisablesItselfStaysOffAfterLoading(bool besideAnotherTickLayer)
    {
        World.Fresh();
        GalteVelDatabase village = Village();
        var watch = StateMachine.CreateStateMachine<QuestStateMachine>();
        Resources.Register("Quests/Watch", watch);
        // The tick layer's default node sets the part to NotComplete and then disables its own
        // layer.
        TickLayer tick = watch.LayersGroup.CreateSubObject<TickLayer>();
        tick.LayerName = "Rat watch";
        tick.DefaultNode = Node(tick);
        var spotted = Act<SetQuestPartStateDatabaseVariable>(tick.DefaultNode);
        World.Set(spotted, "variable", Ref(village, "rats"));
        World.Set(spotted, "newState", QuestPartState.NotComplete);
        Act<DisableTickLayer>(tick.DefaultNode);
        if (besideAnotherTickLayer)
        {
            TickLayer idle = watch.LayersGroup.CreateSubObject<TickLayer>();
            idle.LayerName = "Idle";
            idle.DefaultNode = Node(idle);
        }
        PlayerQuestsHolder holder = Holder();
        Host.Frames(30);
        // After thirty frames the part is NotComplete, so the tick layer ran. The state is then
        // set to Hidden by hand before saving.
        Assert.Equal(QuestPartState.NotComplete, Rats());
        ((QuestPartStateVariable)holder.GetDatabase("Village")["rats"]).State = QuestPartState.Hidden;

        EventManager.Instance.SaveGame();
        Object.Destroy(holder.gameObject);
        Host.Frame();
        new GameObject("Quests").AddComponent<PlayerQuestsHolder>();
        Host.Frames(60);

        // Hidden after reloading means the tick layer stayed disabled and did not run its node
        // again, with or without a second tick layer beside it.
        Assert.Equal(QuestPartState.Hidden, Rats());
    }

    // ---- rules ----

    [Fact]
    public void ActiveQuestResumesAtItsLastSavedStateAfterLoading()
    {
        World.Fresh();
        DialogueTests.Window();
        QuestStateMachine hunt = RatHunt(Village(), out ActionNode end);
        // The end node saves its state under a name, which the reload is expected to resume from.
        World.Set(Act<SaveState>(end), "stateName", "Waiting for the reward");
        PlayerQuestsHolder holder = Holder();
        holder.StartQuest(hunt);
        Host.Frames(30);
        KillRats(3);
        Host.Frames(30);
        // Resetting kills to 0 before saving means a quest restarted from its first node would
        // wait at the hunt. Finding it on the end node shows it resumed from the saved state.
        KillRats(0);

        EventManager.Instance.SaveGame();
        Object.Destroy(holder.gameObject);
        Host.Frame();
        PlayerQuestsHolder loaded = new GameObject("Quests").AddComponent<PlayerQuestsHolder>();
        Host.Frame();

        Assert.True(loaded.HasActiveQuest(hunt));
        Assert.Equal(end.ID, loaded.GetActiveQuest(0).Value.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);
    }

    [Fact]
    public void QuestCancelledHalfwayLeavesTheActiveListButKeepsItsPartState()
    {
        World.Fresh();
        DialogueTests.Window();
        GalteVelDatabase village = Village();
        QuestStateMachine hunt = RatHunt(village, out ActionNode end);
        // The end node cancels the hunt itself instead of completing it.
        World.Set(Act<CancelQuest>(end), "quest", hunt);
        PlayerQuestsHolder holder = Holder();
        holder.StartQuest(hunt);
        Host.Frames(30);
        KillRats(3);
        Host.Frames(60);

        // The cancelled hunt is neither active nor completed, and the part keeps the NotComplete
        // state its first node set.
        Assert.False(holder.HasActiveQuest(hunt));
        Assert.False(holder.HasCompletedQuest(hunt));
        Assert.Equal(QuestPartState.NotComplete, Rats());
    }
}
