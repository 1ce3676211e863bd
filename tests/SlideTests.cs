/*
 * Tests that a cutscene state machine's slide actions drive an ImagesDisplayer, that a skip button
 * moves the machine on to the next slide node, and one caption timing case. Displayer builds the
 * displayer and wires its Skip to a button. Act adds configured actions to a node, and OnSkip
 * links two nodes by a transition gated on IsSkipPushed. Run advances the machine and the host
 * together, one frame at a time. The blueprint is built first and then cloned, and the runtime
 * clone is the machine that is driven and inspected.
 */
using System.Collections.Generic;
using GalteVel;
using GalteVelDialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StateMachineTests;

public class SlideTests
{
    /// <summary>
    /// Builds a displayer with the image, fader, caption text, audio source and text transition
    /// fields filled in, and returns through skip a button whose click calls the displayer's Skip.
    /// </summary>
    static ImagesDisplayer Displayer(out Button skip)
    {
        ImagesDisplayer displayer = World.Make<ImagesDisplayer>("Slides");
        displayer.gameObject.AddComponent<Canvas>();
        World.Set(displayer, "image", new GameObject("Image").AddComponent<Image>());
        World.Set(displayer, "fader", new GameObject("Fader").AddComponent<Image>());
        GameObject caption = new GameObject("Caption");
        caption.AddComponent<RectTransform>();
        World.Set(displayer, "text", caption.AddComponent<Text>());
        World.Set(displayer, "source", displayer.gameObject.AddComponent<AudioSource>());
        // Both keys are at 1 from time 0 to time 1, so the curve evaluates to 1 across the whole
        // transition.
        World.Set(displayer, "textTransition", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));
        displayer.gameObject.SetActive(true);
        skip = new GameObject("Skip").AddComponent<Button>();
        skip.onClick.AddListener(displayer.Skip);
        return displayer;
    }

    /// <summary>
    /// Creates an action of type T on the node's multi-action behaviour and assigns each named
    /// field, so a single call sets up a whole action.
    /// </summary>
    static T Act<T>(ActionNode node, params (string field, object value)[] fields) where T : GalteVel.Action
    {
        T action = ((MultiActionsNodeBehaviour)node.ActionsBehaviour).CreateAction<T>();
        foreach (var (field, value) in fields)
            World.Set(action, field, value);
        return action;
    }

    static void OnSkip(StateMachine machine, ActionNode from, ActionNode to)
    {
        NodeExit exit = ((SingleNodeExitBehaviour)from.NodeExitBehaviour).NodeExit;
        exit.Connect<ConditionalTransition>(((SingleNodeEnterBehaviour)to.NodeEnterBehaviour).NodeEnter);
        // The new transition is read back as the last one on the exit, which relies on Connect
        // adding it at the end.
        var transition = (ConditionalTransition)exit.GetTransition(exit.TransitionsCount - 1);
        // With the IsSkipPushed condition, the machine stays on from until the skip has been
        // pushed.
        World.Get<List<Condition>>(transition, "conditions").Add(machine.CreateStateMachineObject<IsSkipPushed>());
    }

    static void Run(StateMachine runtime, int frames)
    {
        // The machine is updated once per host frame, so frames counts both.
        for (int i = 0; i < frames; i++)
        {
            runtime.Update();
            Host.Frame();
        }
    }

    static Sprite Picture() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

    [Fact]
    public void SlideNodesDriveTheDisplayerAndTheSkipButtonLeadsToTheNextSlide()
    {
        World.Fresh();
        ImagesDisplayer displayer = Displayer(out Button skip);
        Sprite first = Picture(), second = Picture();
        AudioClip speech = AudioClip.Create("speech", 100, 1, 100, false);
        StateMachine blueprint = StateMachine.CreateStateMachine<StateMachine>();
        ActionsLayer layer = blueprint.GetStateMachineObject<ActionsLayer>();
        DialogueTextStatement caption = blueprint.CreateStateMachineObject<DialogueTextStatement>();
        caption.SetLocalization("The town burned", SystemLanguage.English);
        ActionNode slide = Node(layer);
        Act<SetImagesDisplayerState>(slide);
        Act<SetImage>(slide, ("image", first));
        Act<SetTextPosition>(slide, ("position", new Rect(10f, 20f, 300f, 50f)));
        Act<SetText>(slide, ("statement", caption));
        Act<SetTextColor>(slide, ("color", Color.red));
        var clips = World.Get<System.Collections.IList>(Act<SetClip>(slide), "clips");
        // LocalizedClip is a non-public nested type, so a language and clip pair is made by
        // reflection and added to the action's clips list.
        clips.Add(System.Activator.CreateInstance(typeof(SetClip).GetNestedType("LocalizedClip", System.Reflection.BindingFlags.NonPublic), SystemLanguage.English, speech));
        ActionNode next = Node(layer);
        Act<SetImage>(next, ("image", second));
        OnSkip(blueprint, slide, next);

        // The clone runs on its own GameObject. Its nodes keep the blueprint's IDs as OriginalID,
        // and those are what the asserts compare.
        StateMachine runtime = blueprint.Clone(new GameObject("Cutscene"));
        Run(runtime, 30);

        Text text = World.Get<Text>(displayer, "text");
        Assert.True(displayer.GetComponent<Canvas>().enabled);
        Assert.Same(first, World.Get<Image>(displayer, "image").sprite);
        Assert.Equal("The town burned", text.text);
        // The rect's width and height, 300 by 50, become the caption's size. Its 10, 20 offset is
        // not checked here.
        Assert.Equal(new Vector2(300f, 50f), text.rectTransform.sizeDelta);
        Assert.Equal(new Color(1f, 0f, 0f, 1f), text.color);
        Assert.Same(speech, displayer.GetComponent<AudioSource>().clip);
        Assert.Equal(slide.ID, runtime.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);

        // Clicking skip and running 30 more frames should take the transition into next, which
        // swaps the picture to second.
        skip.onClick.Invoke();
        Run(runtime, 30);

        Assert.Equal(next.ID, runtime.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);
        Assert.Same(second, World.Get<Image>(displayer, "image").sprite);
    }

    [Fact]
    public void ACaptionIsStillSetWhenOneSlowFrameOvershootsTheFade()
    {
        World.Fresh();
        ImagesDisplayer displayer = Displayer(out _);
        displayer.SetText("The town burned");
        // One frame lasting a full second, then a normal frame. The caption must be set even
        // though the fade's whole time passes in a single step.
        Host.Frame(1f);
        Host.Frame();

        Assert.Equal("The town burned", World.Get<Text>(displayer, "text").text);
    }
}
