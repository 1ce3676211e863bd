using System.Collections.Generic;
using System.Reflection;
using GalteVel;
using TacticalAI;
using UnityEngine;
using Xunit;

/// <summary>
/// NPC AI, factions and encounters: the project's behaviours (src/TacticalAI) run by the AI package's
/// BaseScript in the host loop, against the teams of TeamsInfo.
/// </summary>
public class AITests
{
    /// <summary>
    /// A fresh world with teams 1, 2 and 3 in the "AI" resource, the given enemy pairs, and the
    /// scene's AI controller.
    /// </summary>
    private static void NewWorld(params int[] enemyPairs)
    {
        World.Fresh();
        TeamsInfo asset = ScriptableObject.CreateInstance<TeamsInfo>();
        List<Team> teams = new List<Team>();
        for (int id = 1; id <= 3; id++)
        {
            Team team = new Team();
            World.Set(team, "id", id);
            teams.Add(team);
        }
        World.Set(asset, "teams", teams);
        List<TeamsInfo.TeamsPair> enemies = new List<TeamsInfo.TeamsPair>();
        for (int i = 0; i < enemyPairs.Length; i += 2)
        {
            enemies.Add(new TeamsInfo.TeamsPair(enemyPairs[i], enemyPairs[i + 1]));
        }
        World.Set(asset, "enemies", enemies);
        Resources.Register("AI/Teams info", asset);
        TeamsInfo.Reset();
        new GameObject("AI controller").AddComponent<ControllerScript>();
    }

    /// <summary>
    /// An AI character as its prefab holds it: the package's parts and the project's behaviours.
    /// </summary>
    private static BaseScript MakeNPC(string name, int team, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<TargetScript>().myTeamID = team;
        go.AddComponent<NavmeshInterface>();
        go.AddComponent<AnimationScript>();
        go.AddComponent<HealthScript>();
        go.AddComponent<GunScript>();
        go.AddComponent<Target>();
        BaseScript ai = go.AddComponent<BaseScript>();
        ai.combatBehaviour = go.AddComponent<BattleBehaviour>();
        ai.searchBehaviour = go.AddComponent<Search>();
        ai.investigateBehaviour = go.AddComponent<InvestigateSound>();
        ai.idleBehaviour = go.AddComponent<Wander>();
        return ai;
    }

    /// <summary>
    /// A character the AI can see and fight, with no AI of its own (as the player).
    /// </summary>
    private static HealthScript MakeTarget(string name, int team, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<TargetScript>().myTeamID = team;
        HealthScript health = go.AddComponent<HealthScript>();
        go.AddComponent<Target>();
        return health;
    }

    /// <summary>
    /// A state machine whose first node runs the action, cloned for its owner and updated once.
    /// </summary>
    private static void RunAction<T>(GameObject owner, System.Action<T> setup) where T : GalteVel.Action
    {
        StateMachine machine = StateMachine.CreateStateMachine<StateMachine>();
        ActionNode node = machine.GetStateMachineObject<ActionsLayer>().CreateNode<ActionNode>();
        node.SetEnterBehaviour<SingleNodeEnterBehaviour>().SetNodeEnter<NodeEnter>();
        node.SetExitBehaviour<SingleNodeExitBehaviour>().SetNodeExit<MultiTransitionsNodeExit>();
        node.SetActionsBehaviour<MultiActionsNodeBehaviour>();
        T action = ((MultiActionsNodeBehaviour)node.ActionsBehaviour).CreateAction<T>();
        setup(action);
        machine.Clone(owner).Update();
    }

    [Fact]
    public void EnemyInSightIsFoughtAndADeadOneIsForgotten()
    {
        NewWorld(1, 2);
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        HealthScript intruder = MakeTarget("Intruder", 2, new Vector3(0, 0, 30));

        Host.Frames(50);

        Assert.True(guard.IsInBattle);
        Assert.True(guard.IsCurrentBehaviourOfType<BattleBehaviour>());
        Assert.Same(intruder.transform, guard.targetTransform);
        // Beyond 25 units BattleBehaviour runs straight at the target.
        Assert.True(guard.transform.position.z > 1);

        intruder.TryKillAI();
        Host.Frames(20);

        Assert.False(guard.IsInBattle);
        Assert.Null(guard.targetTransform);
        Assert.Empty(guard.TargetScript.EnemyTargets);
        Assert.True(guard.IsCurrentBehaviourOfType<Search>());
    }

    [Fact]
    public void BattleTakesASafeCoverNodeAndFreesItWhenTheFightEnds()
    {
        NewWorld(1, 2);
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        guard.gameObject.AddComponent<CoverFinderScript>();
        CoverNodeScript node = new GameObject("Cover").AddComponent<CoverNodeScript>();
        node.transform.position = new Vector3(5, 0, 0);
        // A low wall between the cover and the intruder: it hides a crouching body, not the eyes.
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(5, 0.6f, 3);
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 1.2f, 0.5f);
        HealthScript intruder = MakeTarget("Intruder", 2, new Vector3(0, 0, 20));

        Host.Frames(150);

        Assert.True(guard.IsInBattle);
        Assert.Same(node, guard.currentCoverNodeScript);
        Assert.True(node.IsOccupied);
        Assert.True(guard.inCover);
        Assert.InRange((guard.transform.position - node.transform.position).magnitude, 0, 0.5f);

        intruder.TryKillAI();
        Host.Frames(20);

        Assert.False(guard.IsInBattle);
        Assert.False(node.IsOccupied);
        Assert.False(guard.inCover);
    }

    [Fact]
    public void SoundMakerIsHeardAndInvestigated()
    {
        NewWorld();
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        BaseScript deaf = MakeNPC("Other team", 3, new Vector3(0, 0, -5));
        Host.Frames(5);
        Assert.True(guard.IsCurrentBehaviourOfType<Wander>());

        GameObject noise = new GameObject("Noise");
        noise.transform.position = new Vector3(20, 0, 0);
        noise.AddComponent<SoundMaker>().teamsThatShouldHear = new List<int> { 1 };
        Host.Frames(15);

        Assert.True(guard.IsCurrentBehaviourOfType<InvestigateSound>());
        Assert.True(guard.IsAlerted);
        Assert.False(deaf.IsAlerted);

        // Within radiusToCallOffSearch of the sound the investigation ends and wandering resumes.
        for (int i = 0; i < 400 && guard.IsCurrentBehaviourOfType<InvestigateSound>(); i++)
        {
            Host.Frame();
        }
        Assert.InRange((guard.transform.position - noise.transform.position).magnitude, 0, guard.radiusToCallOffSearch + 0.5f);
        Host.Frames(15);
        Assert.True(guard.IsCurrentBehaviourOfType<Wander>());
        Assert.Null(guard.lastHeardNoisePos);
    }

    [Fact]
    public void TalkWithSomeoneWalksTogetherTalksAndEndsForBoth()
    {
        NewWorld();
        BaseScript first = MakeNPC("First", 1, Vector3.zero);
        BaseScript second = MakeNPC("Second", 1, new Vector3(6, 0, 0));
        Host.Frames(2);
        TalkWithSomeone firstTalk = first.gameObject.AddComponent<TalkWithSomeone>();
        TalkWithSomeone secondTalk = second.gameObject.AddComponent<TalkWithSomeone>();
        firstTalk.Init(second, 5);
        secondTalk.Init(first, 20);
        first.SetOverrideBehaviour(firstTalk, false);
        second.SetOverrideBehaviour(secondTalk, false);

        Host.Frames(250);
        Assert.True((first.transform.position - second.transform.position).sqrMagnitude < 3);
        Assert.True(first.IsTalking && second.IsTalking);

        // The first finishes after 5 s and ends the partner's talk with its own.
        Host.Frames(150);
        Assert.False(first.IsCurrentBehaviourOfType<TalkWithSomeone>());
        Assert.False(second.IsCurrentBehaviourOfType<TalkWithSomeone>());
        Assert.False(first.IsTalking || second.IsTalking);
    }

    [Fact]
    public void TeamsThatAreNotEnemiesAreNeverAttacked()
    {
        NewWorld(1, 2);
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        MakeTarget("Neutral", 3, new Vector3(0, 0, 10));
        MakeTarget("Permanent friend", 2, new Vector3(0, 0, -10));
        TeamsInfo.Info.MakePermanentFriends(1, 2);
        // Ignoring the friendship only stores the pair; the friends stay friends.
        TeamsInfo.Info.MakeEnemy(2, 1, true);

        Host.Frames(50);

        Assert.False(guard.IsInBattle);
        Assert.False(guard.IsAlerted);
        Assert.Empty(guard.TargetScript.EnemyTargets);
    }

    [Fact]
    public void TeamsMadeEnemiesAtRunTimeFightAndMadeFriendsStop()
    {
        NewWorld();
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        MakeTarget("Stranger", 3, new Vector3(0, 0, 10));
        Host.Frames(20);
        Assert.False(guard.IsInBattle);

        TeamsInfo.Info.MakeEnemy(1, 3);
        Host.Frames(20);
        Assert.True(guard.IsInBattle);

        TeamsInfo.Info.MakeFriend(3, 1);
        Host.Frames(20);
        Assert.False(guard.IsInBattle);
        Assert.Empty(guard.TargetScript.EnemyTargets);
    }

    [Fact]
    public void TeamRelationsSurviveSaveAndLoad()
    {
        NewWorld();
        TeamsInfo.Info.MakeEnemy(1, 3);
        TeamsInfo.Info.MakePermanentFriends(1, 2);
        string saved = TeamsInfo.Save();

        TeamsInfo.Reset();
        Assert.False(TeamsInfo.Info.IsEnemy(3, 1));
        TeamsInfo.Info.Load(saved);

        Assert.True(TeamsInfo.Info.IsEnemy(3, 1));
        Assert.True(TeamsInfo.Info.IsPermanentFriends(2, 1));
        List<int> enemies = new List<int>();
        TeamsInfo.Info.GetEnemies(1, enemies);
        Assert.Equal(new List<int> { 3 }, enemies);
    }

    [Fact]
    public void EncounterIsChosenByWeight()
    {
        NewWorld();
        EncounterHolder holder = new GameObject("Region").AddComponent<EncounterHolder>();
        EncounterHolder.EncounterInfo never = new EncounterHolder.EncounterInfo();
        World.Set(never, "weight", 0f);
        EncounterHolder.EncounterInfo once = new EncounterHolder.EncounterInfo();
        EncounterHolder.EncounterInfo thrice = new EncounterHolder.EncounterInfo();
        World.Set(thrice, "weight", 3f);
        World.Set(holder, "encounters", new List<EncounterHolder.EncounterInfo> { never, once, thrice });
        Host.Frame();

        int onceCount = 0;
        for (int i = 0; i < 4000; i++)
        {
            EncounterHolder.EncounterInfo chosen = holder.Random;
            Assert.NotSame(never, chosen);
            if (chosen == once)
            {
                onceCount++;
            }
        }
        Assert.InRange(onceCount, 800, 1200);
    }

    [Fact]
    public void SetPersonalRelationMakesAnEnemyTeamFriendsAndRemoveBiasUndoesIt()
    {
        NewWorld(1, 2);
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        MakeTarget("Intruder", 2, new Vector3(0, 0, 10));
        Host.Frames(20);
        Assert.True(guard.IsInBattle);

        RunAction<SetPersonalRelation>(guard.gameObject, action =>
        {
            World.Set(action, "npc", new SceneObjectReference());
            World.Set(action, "fractionToBeChanged", new FractionReference(2));
            World.Set(action, "actionType", SetPersonalRelation.ActionType.MakeFriends);
        });
        Host.Frames(20);
        Assert.False(guard.IsInBattle);
        Assert.Empty(guard.TargetScript.EnemyTargets);

        RunAction<SetPersonalRelation>(guard.gameObject, action =>
        {
            World.Set(action, "npc", new SceneObjectReference());
            World.Set(action, "fractionToBeChanged", new FractionReference(2));
            World.Set(action, "actionType", SetPersonalRelation.ActionType.RemoveBias);
        });
        Host.Frames(20);
        Assert.True(guard.IsInBattle);
    }

    [Fact]
    public void ChangeFractionAggressivenessTurnsListedTeamsAgainstOne()
    {
        NewWorld();
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        MakeTarget("Stranger", 3, new Vector3(0, 0, 10));
        MakeTarget("Other", 2, new Vector3(0, 0, -10));

        RunAction<ChangeFractionAggressiveness>(guard.gameObject, action =>
        {
            World.Set(action, "fractions", new List<FractionReference> { new FractionReference(3) });
            World.Set(action, "fractionToBeSet", new FractionReference(1));
        });
        Host.Frames(20);

        Assert.True(guard.IsInBattle);
        Assert.Equal("Stranger", guard.targetTransform.name);
        Assert.Single(guard.TargetScript.EnemyTargets);
    }

    [Fact]
    public void PersonalRelationsSurviveTheSaveFile()
    {
        World.Fresh();
        string path = System.IO.Path.Combine(World.PersistentDataPath, "save");
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "relations", new List<TargetScript.RelationInfo> { new TargetScript.RelationInfo(2, TargetScript.RelationInfo.Relation.Friend), new TargetScript.RelationInfo(3, TargetScript.RelationInfo.Relation.Enemy) } }
        };

        DataPrefs.SaveWithUnityData(path, data);
        Dictionary<string, object> loaded = DataPrefs.LoadWithUnityData<Dictionary<string, object>>(path);

        List<TargetScript.RelationInfo> relations = (List<TargetScript.RelationInfo>)loaded["relations"];
        Assert.Equal(2, relations.Count);
        Assert.Equal(2, relations[0].TeamId);
        Assert.Equal(TargetScript.RelationInfo.Relation.Friend, relations[0].Value);
        Assert.Equal(TargetScript.RelationInfo.Relation.Enemy, relations[1].Value);
    }

    [Fact]
    public void AIAudioListenerHearsANearEnemyBehindAWallAndNotAFarOne()
    {
        NewWorld(1, 2);
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        AIAudioListener ears = guard.gameObject.AddComponent<AIAudioListener>();
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0, 1, 4);
        wall.AddComponent<BoxCollider>().size = new Vector3(40, 4, 0.5f);
        HealthScript far = MakeTarget("Far intruder", 2, new Vector3(-5, 0, 14));
        far.gameObject.AddComponent<AIAudioSensorDataProvider>();
        HealthScript near = MakeTarget("Near intruder", 2, new Vector3(0, 0, 8));
        near.gameObject.AddComponent<AIAudioSensorDataProvider>();
        MethodInfo onTriggerEnter = typeof(AIAudioListener).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic);

        // Physics tells the listener's trigger who came in.
        onTriggerEnter.Invoke(ears, new object[] { far.gameObject.AddComponent<SphereCollider>() });
        Host.Frames(15);
        Assert.False(guard.IsAlerted);

        onTriggerEnter.Invoke(ears, new object[] { near.gameObject.AddComponent<SphereCollider>() });
        Host.Frames(15);
        Assert.True(guard.IsCurrentBehaviourOfType<InvestigateSound>());
        Assert.Equal(near.transform.position, guard.lastHeardNoisePos);
        Assert.False(guard.IsInBattle);
    }
}
