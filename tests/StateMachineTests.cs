/*
 * Builds state machines in code the way the editor would, then runs them in one of two ways. Some
 * tests clone a blueprint and update the clone frame by frame. Others hand the blueprint to
 * StateMachineOwner components and let Host frames drive them. The small helpers wire nodes,
 * actions, transitions, conditions and variables, and World.Set/World.Get reach the private
 * serialized fields by name. Assertions read values from the running clone by variable name, while
 * the blueprint itself keeps its starting values. Each test begins with World.Fresh, so no state
 * carries over between tests.
 */
using System.Collections.Generic;
using GalteVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StateMachineTests
{
    // ---- a blueprint as the editor leaves it ----

    static StateMachine Blueprint(out ActionsLayer layer)
    {
        StateMachine machine = StateMachine.CreateStateMachine<StateMachine>();
        // The ActionsLayer is fetched from the machine, not created here; tests pass it to Node so
        // new nodes belong to that layer.
        layer = machine.GetStateMachineObject<ActionsLayer>();
        return machine;
    }

    /// <summary>A node of the framework's own parts, as the editor makes one.</summary>
    internal static ActionNode Node(NodeLayer layer)
    {
        // Act and Link later cast these behaviours to SingleNodeEnterBehaviour,
        // SingleNodeExitBehaviour and MultiActionsNodeBehaviour, so changing any of the three
        // types here makes those casts throw.
        ActionNode node = layer.CreateNode<ActionNode>();
        node.SetEnterBehaviour<SingleNodeEnterBehaviour>().SetNodeEnter<NodeEnter>();
        node.SetExitBehaviour<SingleNodeExitBehaviour>().SetNodeExit<MultiTransitionsNodeExit>();
        node.SetActionsBehaviour<MultiActionsNodeBehaviour>();
        return node;
    }

    internal static T Act<T>(ActionNode node) where T : GalteVel.Action
    {
        return ((MultiActionsNodeBehaviour)node.ActionsBehaviour).CreateAction<T>();
    }

    internal static T Link<T>(ActionNode from, ActionNode to) where T : Transition, new()
    {
        NodeExit exit = ((SingleNodeExitBehaviour)from.NodeExitBehaviour).NodeExit;
        exit.Connect<T>(((SingleNodeEnterBehaviour)to.NodeEnterBehaviour).NodeEnter);
        // Relies on Connect appending the new transition at the end of the exit's list, so the
        // last index is the one just made.
        return (T)exit.GetTransition(exit.TransitionsCount - 1);
    }

    static IntegerVariable Int(StateMachine machine, string name, int value)
    {
        // Value later finds variables by VariableName, so each test gives its variables distinct
        // names.
        IntegerVariable variable = machine.VariablesGroup.CreateSubObject<IntegerVariable>();
        variable.VariableName = name;
        variable.IntegerValue = value;
        return variable;
    }

    /// <summary>
    /// Appends to the transition's private conditions list, so repeated calls, or an ExitTime added
    /// afterwards, all join the same list.
    /// </summary>
    static void When<T>(StateMachine machine, ConditionalTransition transition, Variable a, Variable b) where T : ComparingCondition
    {
        T condition = machine.CreateStateMachineObject<T>();
        World.Set(condition, "variableA", a);
        World.Set(condition, "variableB", b);
        World.Get<List<Condition>>(transition, "conditions").Add(condition);
    }

    static void Math<T>(ActionNode node, Variable first, Variable second, Variable result) where T : BinaryMathAction
    {
        // The result may be the same variable as first, as in counter = counter + one.
        T action = Act<T>(node);
        World.Set(action, "first", first);
        World.Set(action, "second", second);
        World.Set(action, "result", result);
    }

    static int Value(StateMachine machine, string name)
    {
        // Pass the runtime clone to see what the machine did; passing the blueprint returns the
        // value it was built with.
        return machine.Find<IntegerVariable>(x => x.VariableName == name).IntegerValue;
    }

    // A runtime clone updated once a frame, as StateMachineOwner's loop does, for the rules below.
    static StateMachine Run(StateMachine blueprint, int frames)
    {
        // Only the clone runs, so the blueprint's objects and variables keep their starting state
        // across Run calls.
        StateMachine runtime = blueprint.Clone(new GameObject("Owner"));
        Update(runtime, frames);
        return runtime;
    }

    static void Update(StateMachine runtime, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // The machine updates before the host advances a frame, so time-based conditions and
            // actions see time pass between updates.
            runtime.Update();
            Host.Frame();
        }
    }

    // What a level holds before its machines start: the save data and the item database.
    static void Level()
    {
        // Called again after Host.Reset so a second owner starts from the save that was written
        // before the reset.
        ItemDatabaseFile.Make(World.DataPath);
        PlayerSaveManager.Reload();
        new GameObject("Items").AddComponent<ItemDatabase>();
    }

    static StateMachineOwner Owner(StateMachine blueprint, string key)
    {
        StateMachineOwner owner = World.Make<StateMachineOwner>("Owner of " + key);
        // The blueprint and key are set before SetActive(true), so the owner's start-up code
        // already sees them.
        World.Set(owner, "stateMachineBlueprint", blueprint);
        World.Set(owner, "key", key);
        owner.gameObject.SetActive(true);
        return owner;
    }

    static DatabaseVaribleReference Reference(GalteVelDatabase database, string id)
    {
        var reference = new DatabaseVaribleReference();
        World.Set(reference, "database", database);
        World.Set(reference, "id", id);
        return reference;
    }

    // ---- jobs ----

    [Fact]
    public void EventSentByAButtonRunsTheEventLayerOfThatName()
    {
        World.Fresh();
        StateMachine blueprint = Blueprint(out ActionsLayer layer);
        IntegerVariable opened = Int(blueprint, "opened", 0);
        IntegerVariable one = Int(blueprint, "one", 1);
        // The layer's name is the event name; the EventSender's eventName below must match it for
        // the layer's default node to run.
        EventLayer eventLayer = blueprint.GetStateMachineObject<EventLayer>();
        eventLayer.LayerName = "gate opened";
        ActionNode count = Node(eventLayer);
        eventLayer.DefaultNode = count;
        Math<AddAction>(count, opened, one, opened);
        Level();
        StateMachineOwner owner = Owner(blueprint, "gate");
        // Lets the owner create its runtime clone before any event is sent.
        Host.Frames(5);
        EventSender sender = World.Make<EventSender>("Gate");
        World.Set(sender, "eventName", "gate opened");
        sender.gameObject.SetActive(true);
        Button button = new GameObject("Open").AddComponent<Button>();
        button.onClick.AddListener(sender.SendEvent);

        // Each click runs the event layer's default node once: 0 + 1 + 1 gives 2.
        button.onClick.Invoke();
        button.onClick.Invoke();

        Assert.Equal(2, Value(owner.RuntimeStateMachine, "opened"));
        // The blueprint variable stays 0 because only the owner's clone ran the add.
        Assert.Equal(0, opened.IntegerValue);
    }

    [Fact]
    public void EnteredNodeFadesTheScreenMutesTheSoundAndHidesKeyedObjects()
    {
        World.Fresh();
        FadeController fade = World.Make<FadeController>("Fade");
        CanvasGroup screen = fade.gameObject.AddComponent<CanvasGroup>();
        World.Set(fade, "canvasGroup", screen);
        fade.gameObject.SetActive(true);
        new GameObject("Mixer").AddComponent<AudioMixedController>();
        GameObject gate = new GameObject("Gate");
        EnablableObject keyed = World.Make<EnablableObject>("Gate switch");
        // The key "gate" here is what SetObjectState's key below looks up to reach the target
        // GameObject.
        World.Set(keyed, "key", "gate");
        World.Set(keyed, "target", gate);
        keyed.gameObject.SetActive(true);
        StateMachine blueprint = Blueprint(out ActionsLayer layer);
        ActionNode night = Node(layer);
        World.Set(Act<SetFadeValue>(night), "value", 1f);
        World.Set(Act<SetSoundState>(night), "state", false);
        SetObjectState hide = Act<SetObjectState>(night);
        World.Set(hide, "key", "gate");
        World.Set(hide, "state", false);
        Level();
        Owner(blueprint, "night");

        // The fade is expected to be about halfway after 28 frames and complete by 58 frames.
        Host.Frames(28);
        Assert.InRange(screen.alpha, 0.4f, 0.6f);
        Host.Frames(30);

        Assert.Equal(1f, screen.alpha);
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(gate.activeSelf);
    }

    [Fact]
    public void OwnerRunsItsMachineAndAFreshOwnerRestoresTheSavedState()
    {
        World.Fresh();
        Level();
        StateMachine blueprint = Blueprint(out ActionsLayer layer);
        IntegerVariable counter = Int(blueprint, "counter", 0);
        IntegerVariable one = Int(blueprint, "one", 1);
        IntegerVariable three = Int(blueprint, "three", 3);
        ActionNode counting = Node(layer);
        // Each entry into counting adds one.
        Math<AddAction>(counting, counter, one, counter);
        ActionNode done = Node(layer);
        Math<MultiplyAction>(done, counter, three, counter);
        World.Set(Act<SaveState>(done), "stateName", "counted");
        // The conditional exit is linked before the plain self-loop, and the test expects it to be
        // taken once counter equals three. Trace: entries give 1, 2, 3, then done gives 3 × 3 = 9
        // and saves its state under "counted".
        When<Equal>(blueprint, Link<ConditionalTransition>(counting, done), counter, three);
        Link<Transition>(counting, counting);
        StateMachineOwner first = Owner(blueprint, "gate");

        Host.Frames(10);
        EventManager.Instance.SaveGame();
        PlayerSaveManager.WriteSave();
        Assert.Equal(9, Value(first.RuntimeStateMachine, "counter"));
        // Clears the running world but keeps the written save on disk for the second owner.
        Host.Reset(World.PersistentDataPath, World.DataPath);
        Level();
        StateMachineOwner second = Owner(blueprint, "gate");
        Host.Frames(10);

        // The second owner resumes at the saved node, yet its variables start again from the
        // blueprint's values.
        Assert.Equal(done.ID, second.RuntimeStateMachine.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);
        Assert.Equal(0, Value(second.RuntimeStateMachine, "counter"));
    }

    [Fact]
    public void DatabaseVariablesSetByANodeAndAButtonAreKeptThroughSaveAndLoad()
    {
        World.Fresh();
        Level();
        GalteVelDatabase world = ScriptableObject.CreateInstance<GalteVelDatabase>();
        World.Set(world, "id", "world");
        // The asset's variables start false; the lever's Toggle flips "gate open" and the node's
        // action sets "bridge repaired".
        world["bridge repaired"] = new BoolDatabaseVariable(false);
        world["gate open"] = new BoolDatabaseVariable(false);
        Resources.Register("Galtevel databases/world", world);
        new GameObject("Quests").AddComponent<QuestSystem.PlayerQuestsHolder>();
        StateMachine blueprint = Blueprint(out ActionsLayer layer);
        SetBoolDatabaseAction repair = Act<SetBoolDatabaseAction>(Node(layer));
        World.Set(repair, "variable", Reference(world, "bridge repaired"));
        Owner(blueprint, "bridge");
        DatabaseBoolChanger changer = World.Make<DatabaseBoolChanger>("Gate lever");
        World.Set(changer, "variable", Reference(world, "gate open"));
        World.Set(changer, "changeType", DatabaseBoolChanger.ChangeType.Toggle);
        changer.gameObject.SetActive(true);
        Button lever = new GameObject("Lever").AddComponent<Button>();
        lever.onClick.AddListener(changer.Change);

        Host.Frames(10);
        lever.onClick.Invoke();
        EventManager.Instance.SaveGame();
        PlayerSaveManager.WriteSave();
        Host.Reset(World.PersistentDataPath, World.DataPath);
        Level();
        // Registered again because the reset cleared it, so the new PlayerQuestsHolder can find
        // the database by its id.
        Resources.Register("Galtevel databases/world", world);
        QuestSystem.PlayerQuestsHolder quests = new GameObject("Quests").AddComponent<QuestSystem.PlayerQuestsHolder>();
        Host.Frames(5);

        Assert.True(((BoolDatabaseVariable)quests.GetDatabase("world")["bridge repaired"]).Value);
        Assert.True(((BoolDatabaseVariable)quests.GetDatabase("world")["gate open"]).Value);
        // The asset itself stays false, so the saved and loaded values live in the holder's copy.
        Assert.False(((BoolDatabaseVariable)world["bridge repaired"]).Value);
    }

    // ---- rules ----

    /// <summary>An enter that takes no transition, as a node may refuse some.</summary>
    class ClosedEnter : NodeEnter
    {
        /// <summary>
        /// Refuses every exit and transition type, so Connect adds nothing.
        /// </summary>
        public override bool CanBeConnected(NodeExit obj, System.Type transitionType) => false;
    }

    [Fact]
    public void AnExitIsNotConnectedToAnEnterThatRefusesIt()
    {
        World.Fresh();
        StateMachine blueprint = Blueprint(out ActionsLayer layer);
        ActionNode closed = Node(layer);
        ((SingleNodeEnterBehaviour)closed.NodeEnterBehaviour).SetNodeEnter<ClosedEnter>();
        NodeExit exit = ((SingleNodeExitBehaviour)Node(layer).NodeExitBehaviour).NodeExit;

        exit.Connect<ConditionalTransition>(((SingleNodeEnterBehaviour)closed.NodeEnterBehaviour).NodeEnter);

        Assert.Equal(0, exit.TransitionsCount);
    }

    [Fact]
    public void FalseConditionKeepsTheNodeAndItsActionsDoNotRunAgain()
    {
        World.Fresh();
        StateMachine blueprint = Blueprint(out ActionsLayer layer);
        IntegerVariable counter = Int(blueprint, "counter", 0);
        IntegerVariable one = Int(blueprint, "one", 1);
        ActionNode start = Node(layer);
        Math<AddAction>(start, counter, one, counter);
        // Greater(one, counter) holds only while 1 > counter; after the add, counter is 1, so the
        // node is kept.
        When<Greater>(blueprint, Link<ConditionalTransition>(start, Node(layer)), one, counter);

        StateMachine runtime = Run(blueprint, 5);

        Assert.Equal(start.ID, runtime.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);
        // The add runs once on entering the node and is not repeated on later updates, so five
        // frames still leave counter at 1.
        Assert.Equal(1, Value(runtime, "counter"));
    }

    [Fact]
    public void ContinuousActionHoldsItsNodeUntilReady()
    {
        World.Fresh();
        // Runs SceneObject's start-up hooks so that objects loaded into the scene can be found by
        // id.
        Host.RunInitializeOnLoadMethods(typeof(SceneObject).Assembly);
        Host.RegisterScene("Yard", () =>
        {
            SceneObject door = World.Make<SceneObject>("Door");
            World.Set(door, "id", "door");
            door.gameObject.AddComponent<Animator>();
            door.gameObject.SetActive(true);
        });
        SceneManager.LoadScene("Yard");
        Host.Frame();
        StateMachine blueprint = Blueprint(out ActionsLayer layer);
        ActionNode opening = Node(layer);
        PlayAnimation play = Act<PlayAnimation>(opening);
        var target = new SceneObjectReference();
        World.Set(target, "id", "door");
        World.Set(play, "target", target);
        World.Set(play, "animationName", "Open");
        // With waitForNormalized at 1, the action holds the node until the "Open" clip has played
        // to its end.
        World.Set(play, "waitForNormalized", 1f);
        ActionNode opened = Node(layer);
        Link<Transition>(opening, opened);

        StateMachine runtime = Run(blueprint, 40);
        ActionsLayer runtimeLayer = runtime.GetStateMachineObject<ActionsLayer>();
        // After 40 frames the clip has not finished, so the node is still held; the next 20 frames
        // let it end and the plain transition fires.
        Assert.Equal(opening.ID, runtimeLayer.CurrentNode.OriginalID);
        Update(runtime, 20);

        Assert.Equal(opened.ID, runtimeLayer.CurrentNode.OriginalID);
    }

    [Fact]
    public void ComparingKindsWithoutAMethodLogsTheNodeAndKeepsIt()
    {
        World.Fresh();
        StateMachine blueprint = Blueprint(out ActionsLayer layer);
        IntegerVariable number = Int(blueprint, "number", 1);
        BoolVariable flag = blueprint.VariablesGroup.CreateSubObject<BoolVariable>();
        ActionNode waiting = Node(layer);
        // An integer against a bool has no comparing method, so the condition logs an error
        // instead of passing.
        When<Equal>(blueprint, Link<ConditionalTransition>(waiting, Node(layer)), number, flag);

        StateMachine runtime = Run(blueprint, 2);

        Assert.Equal(waiting.ID, runtime.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);
        // The logged node name carries "(Clone)", which shows the check ran in the runtime copy.
        Assert.Contains(Debug.Logged, x => x.StartsWith("Error: Can't compare") && x.EndsWith("in node (Clone) (GalteVel.ActionNode)"));
    }

    [Fact]
    public void ExitTimeCountsFromWhenTheOtherConditionsBeginToHold()
    {
        World.Fresh();
        StateMachine blueprint = Blueprint(out ActionsLayer layer);
        BoolVariable open = blueprint.VariablesGroup.CreateSubObject<BoolVariable>();
        BoolVariable yes = blueprint.VariablesGroup.CreateSubObject<BoolVariable>();
        yes.BoolValue = true;
        FloatVariable half = blueprint.VariablesGroup.CreateSubObject<FloatVariable>();
        // A half-second exit time.
        World.Set(half, "value", 0.5f);
        EventLayer eventLayer = blueprint.GetStateMachineObject<EventLayer>();
        eventLayer.LayerName = "door unlocked";
        eventLayer.DefaultNode = Node(eventLayer);
        AssignValue assign = Act<AssignValue>(eventLayer.DefaultNode);
        World.Set(assign, "from", yes);
        World.Set(assign, "to", open);
        ActionNode waiting = Node(layer);
        ActionNode leaving = Node(layer);
        ConditionalTransition leave = Link<ConditionalTransition>(waiting, leaving);
        When<Equal>(blueprint, leave, open, yes);
        ExitTime exitTime = blueprint.CreateStateMachineObject<ExitTime>();
        exitTime.ExitTimeVariable = half;
        World.Get<List<Condition>>(leave, "conditions").Add(exitTime);
        // These 20 frames pass while open is still false.
        StateMachine runtime = Run(blueprint, 20);
        ActionsLayer runtimeLayer = runtime.GetStateMachineObject<ActionsLayer>();

        // Runs the runtime event layer, which assigns yes to open and makes the Equal condition
        // hold.
        StateMachine.InvokeEventGlobal("door unlocked");
        Update(runtime, 20);
        Assert.Equal(waiting.ID, runtimeLayer.CurrentNode.OriginalID);
        // The 20 frames before the event plus 20 after make 40, more than the 30 the test lets it
        // leave within, so the exit time must be counted from the event rather than from entering
        // the node.
        Update(runtime, 10);

        Assert.Equal(leaving.ID, runtimeLayer.CurrentNode.OriginalID);
    }

    [Fact]
    public void ACloneKeepsAPartSharedFromAnotherMachineWithItsOwner()
    {
        World.Fresh();
        StateMachine other = Blueprint(out _);
        Int(other, "a", 0);
        Int(other, "b", 0);
        IntegerVariable shared = Int(other, "shared", 7);
        StateMachine blueprint = Blueprint(out _);
        World.Get<List<StateMachineObject>>(blueprint, "objects").Add(shared);
        // The variable is added to both the machine's objects list and its variables group, while
        // its owner stays the other machine.
        World.Get<List<StateMachineObject>>(blueprint.VariablesGroup, "objects").Add(shared);

        StateMachine runtime = blueprint.Clone(new GameObject("Owner"));

        // The clone keeps the same instance rather than a copy, leaves its owner alone and gives
        // it an OriginalID of -1.
        Assert.Contains(shared, World.Get<List<StateMachineObject>>(runtime.VariablesGroup, "objects"));
        Assert.Same(other, shared.Owner);
        Assert.Equal(-1, shared.OriginalID);
    }
}
