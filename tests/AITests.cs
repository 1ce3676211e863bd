/*
 * Exercises the NPC AI in the host's frame loop. NewWorld resets the world and registers a
 * TeamsInfo asset with teams 1 to 3 and the given enemy pairs, and factory helpers build AI
 * characters, plain targets, spawners, placed guards and talkers from components as their prefabs
 * would hold them. Tests build a scene by hand, advance time with Host.Frame or Host.Frames where
 * needed, and assert on behaviours, team relations and saved data. Quest actions run through
 * RunAction, which wraps one action in a state machine and updates it once. Trigger callbacks are
 * invoked through reflection, and save round trips go through EventManager.Instance.SaveGame, a
 * Destroy, a frame and a fresh copy under the same key.
 */
using System.Collections.Generic;
using System.Reflection;
using GalteVel;
using TacticalAI;
using UnityEngine;
using UnityEngine.UI;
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
        // World.Fresh comes first because Resources.Register only appends and Resources.Load
        // returns the first match of a path, so an earlier test's asset still registered under
        // "AI/Teams info" would be found before this one.
        World.Fresh();
        // The ScriptableObject stub sends Awake and OnEnable inside CreateInstance, so the asset's
        // teams and enemies are set only after both have run.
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
        // Reads the arguments two at a time: NewWorld(1, 2) gives the single pair (1, 2), and
        // NewWorld() gives none. An odd count makes the last pass read enemyPairs[i + 1] past the
        // end and throw IndexOutOfRangeException.
        for (int i = 0; i < enemyPairs.Length; i += 2)
        {
            enemies.Add(new TeamsInfo.TeamsPair(enemyPairs[i], enemyPairs[i + 1]));
        }
        World.Set(asset, "enemies", enemies);
        // The Resources stub matches this path ignoring case and outer slashes.
        Resources.Register("AI/Teams info", asset);
        // TeamRelationsSurviveSaveAndLoad shows that a later Reset drops relations changed at run
        // time, since IsEnemy turns false after it.
        TeamsInfo.Reset();
        new GameObject("AI controller").AddComponent<ControllerScript>();
    }

    /// <summary>
    /// An AI character as its prefab holds it: the package's parts and the project's behaviours.
    /// </summary>
    internal static BaseScript MakeNPC(string name, int team, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        // The team set here is what NewWorld's enemy pairs and the run-time relation calls in the
        // tests are checked against.
        go.AddComponent<TargetScript>().myTeamID = team;
        go.AddComponent<NavmeshInterface>();
        go.AddComponent<AnimationScript>();
        go.AddComponent<HealthScript>();
        go.AddComponent<GunScript>();
        go.AddComponent<Target>();
        // BaseScript gets one behaviour per situation; the tests expect Wander when idle,
        // InvestigateSound after a noise, BattleBehaviour against a seen enemy and Search once
        // that enemy dies.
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
        // Unlike MakeNPC it adds no BaseScript or behaviours, so it never moves; calling TryKillAI
        // on the returned HealthScript is how the tests end a fight.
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
        // The cast relies on the SetActionsBehaviour call just above; with another actions
        // behaviour on the node it would throw InvalidCastException.
        T action = ((MultiActionsNodeBehaviour)node.ActionsBehaviour).CreateAction<T>();
        // setup runs before Clone, so the action is complete by the time the machine is cloned for
        // its owner.
        setup(action);
        // Only the clone is updated, and only once; the KillNPC, CreateMonsters and ChangeFraction
        // tests assert right after this call with no host frame, so the action's effect is
        // expected within it.
        machine.Clone(owner).Update();
    }

    [Fact]
    public void EnemyInSightIsFoughtAndADeadOneIsForgotten()
    {
        // NewWorld(1, 2) makes teams 1 and 2 enemies; the intruder stands 30 units ahead on z with
        // nothing in between.
        NewWorld(1, 2);
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        HealthScript intruder = MakeTarget("Intruder", 2, new Vector3(0, 0, 30));

        Host.Frames(50);

        Assert.True(guard.IsInBattle);
        Assert.True(guard.IsCurrentBehaviourOfType<BattleBehaviour>());
        Assert.Same(intruder.transform, guard.targetTransform);
        // Beyond 25 units BattleBehaviour runs straight at the target.
        Assert.True(guard.transform.position.z > 1);

        // After the kill, 20 frames must clear the target, its entry in EnemyTargets and the
        // battle, leaving the guard in Search.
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
        // CoverFinderScript is added only in this test, the one that expects the guard to take a
        // cover node.
        guard.gameObject.AddComponent<CoverFinderScript>();
        CoverNodeScript node = new GameObject("Cover").AddComponent<CoverNodeScript>();
        node.transform.position = new Vector3(5, 0, 0);
        // A low wall between the cover and the intruder: it hides a crouching body, not the eyes.
        GameObject wall = new GameObject("Wall");
        // The box spans x 3 to 7, y 0 to 1.2 and z 2.75 to 3.25; the line from the node at (5, 0,
        // 0) to the intruder at (0, 0, 20) crosses z 3 at x 4.25, inside it.
        wall.transform.position = new Vector3(5, 0.6f, 3);
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 1.2f, 0.5f);
        HealthScript intruder = MakeTarget("Intruder", 2, new Vector3(0, 0, 20));

        // 150 frames allow the guard to reach a node 5 units away and stop within 0.5 of it.
        Host.Frames(150);

        Assert.True(guard.IsInBattle);
        Assert.Same(node, guard.currentCoverNodeScript);
        Assert.True(node.IsOccupied);
        Assert.True(guard.inCover);
        Assert.InRange((guard.transform.position - node.transform.position).magnitude, 0, 0.5f);

        intruder.TryKillAI();
        Host.Frames(20);

        // The dead intruder must end the battle and free the node again, with IsOccupied false and
        // the guard out of cover.
        Assert.False(guard.IsInBattle);
        Assert.False(node.IsOccupied);
        Assert.False(guard.inCover);
    }

    [Fact]
    public void SoundMakerIsHeardAndInvestigated()
    {
        NewWorld();
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        // This NPC is about 20.6 units from the noise (the square root of 400 + 25), about as near
        // as the guard, yet its team 3 is not listed to hear it.
        BaseScript deaf = MakeNPC("Other team", 3, new Vector3(0, 0, -5));
        Host.Frames(5);
        // With no enemy pairs the idle behaviour, Wander, is current after a few frames.
        Assert.True(guard.IsCurrentBehaviourOfType<Wander>());

        GameObject noise = new GameObject("Noise");
        noise.transform.position = new Vector3(20, 0, 0);
        // Only team 1 is listed, so the guard must be alerted and the team-3 NPC must not.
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
        // The loop stops after 400 frames even if the investigation never ends; the 0.5 added to
        // radiusToCallOffSearch leaves room for the last step taken.
        Assert.InRange((guard.transform.position - noise.transform.position).magnitude, 0, guard.radiusToCallOffSearch + 0.5f);
        Host.Frames(15);
        Assert.True(guard.IsCurrentBehaviourOfType<Wander>());
        // Ending the investigation also clears the remembered noise position.
        Assert.Null(guard.lastHeardNoisePos);
    }

    [Fact]
    public void TalkWithSomeoneWalksTogetherTalksAndEndsForBoth()
    {
        NewWorld();
        BaseScript first = MakeNPC("First", 1, Vector3.zero);
        // They start 6 units apart, so both must walk to each other before talking.
        BaseScript second = MakeNPC("Second", 1, new Vector3(6, 0, 0));
        Host.Frames(2);
        TalkWithSomeone firstTalk = first.gameObject.AddComponent<TalkWithSomeone>();
        TalkWithSomeone secondTalk = second.gameObject.AddComponent<TalkWithSomeone>();
        // The durations are 5 and 20, so the second's talk ending with the first's shows it was
        // ended by the partner and not by its own time.
        firstTalk.Init(second, 5);
        secondTalk.Init(first, 20);
        first.SetOverrideBehaviour(firstTalk, false);
        second.SetOverrideBehaviour(secondTalk, false);

        Host.Frames(250);
        // A squared distance under 3 means closer than about 1.73 units.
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
        // Team 3 is in no enemy pair, and team 2 is an enemy by NewWorld(1, 2) only until
        // MakePermanentFriends below.
        MakeTarget("Neutral", 3, new Vector3(0, 0, 10));
        MakeTarget("Permanent friend", 2, new Vector3(0, 0, -10));
        TeamsInfo.Info.MakePermanentFriends(1, 2);
        // Ignoring the friendship only stores the pair; the friends stay friends.
        TeamsInfo.Info.MakeEnemy(2, 1, true);

        Host.Frames(50);

        // No battle, alert or enemy target is expected although targets of both teams stand 10
        // units away.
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

        // MakeEnemy(1, 3) and MakeFriend(3, 1) name the pair in opposite orders, so the relation
        // is expected to hold both ways.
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
        // Save gives the relations as a string; Load on the reset info must bring back both the
        // enmity and the permanent friendship.
        string saved = TeamsInfo.Save();

        TeamsInfo.Reset();
        // Asked as (3, 1), the reverse of MakeEnemy(1, 3), here and after the load.
        Assert.False(TeamsInfo.Info.IsEnemy(3, 1));
        TeamsInfo.Info.Load(saved);

        Assert.True(TeamsInfo.Info.IsEnemy(3, 1));
        Assert.True(TeamsInfo.Info.IsPermanentFriends(2, 1));
        List<int> enemies = new List<int>();
        // Team 2 is a permanent friend and not an enemy, so only team 3 is expected in the list.
        TeamsInfo.Info.GetEnemies(1, enemies);
        Assert.Equal(new List<int> { 3 }, enemies);
    }

    [Fact]
    public void EncounterIsChosenByWeight()
    {
        NewWorld();
        EncounterHolder holder = new GameObject("Region").AddComponent<EncounterHolder>();
        EncounterHolder.EncounterInfo never = new EncounterHolder.EncounterInfo();
        // Weight 0 must never be picked; once keeps its default weight and thrice gets 3.
        World.Set(never, "weight", 0f);
        EncounterHolder.EncounterInfo once = new EncounterHolder.EncounterInfo();
        EncounterHolder.EncounterInfo thrice = new EncounterHolder.EncounterInfo();
        World.Set(thrice, "weight", 3f);
        World.Set(holder, "encounters", new List<EncounterHolder.EncounterInfo> { never, once, thrice });
        // One frame lets the holder start with its encounters in place before Random is read.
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
        // If once's default weight is 1, it is picked 1 time in 4 (1 of 1 + 3), about 1000 of the
        // 4000 draws; 800 to 1200 leaves room for chance.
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
            // An empty SceneObjectReference leaves the action to the machine's owner, here the
            // guard.
            World.Set(action, "npc", new SceneObjectReference());
            World.Set(action, "fractionToBeChanged", new FractionReference(2));
            // MakeFriends with team 2 must end the fight although NewWorld(1, 2) keeps the teams
            // enemies.
            World.Set(action, "actionType", SetPersonalRelation.ActionType.MakeFriends);
        });
        Host.Frames(20);
        Assert.False(guard.IsInBattle);
        Assert.Empty(guard.TargetScript.EnemyTargets);

        RunAction<SetPersonalRelation>(guard.gameObject, action =>
        {
            World.Set(action, "npc", new SceneObjectReference());
            World.Set(action, "fractionToBeChanged", new FractionReference(2));
            // RemoveBias drops that personal relation, so the team enmity applies again and the
            // battle resumes within 20 frames.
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
            // Only team 3 is listed and team 1 is the team set, so the guard must fight the
            // Stranger but not the team-2 Other, with a single enemy target.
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
        // The round trip must keep the list's type, order, team ids and relations; the cast throws
        // InvalidCastException if another type comes back.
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
        // The box spans x -20 to 20, y -1 to 3 and z 3.75 to 4.25, so it stands between the guard
        // at the origin and both intruders.
        wall.AddComponent<BoxCollider>().size = new Vector3(40, 4, 0.5f);
        // The far intruder is about 14.9 units away (the square root of 25 + 196), the near one 8.
        HealthScript far = MakeTarget("Far intruder", 2, new Vector3(-5, 0, 14));
        far.gameObject.AddComponent<AIAudioSensorDataProvider>();
        HealthScript near = MakeTarget("Near intruder", 2, new Vector3(0, 0, 8));
        near.gameObject.AddComponent<AIAudioSensorDataProvider>();
        // GetMethod gives null if no non-public instance OnTriggerEnter exists, and the Invoke
        // calls below then throw NullReferenceException.
        MethodInfo onTriggerEnter = typeof(AIAudioListener).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic);

        // Physics tells the listener's trigger who came in.
        onTriggerEnter.Invoke(ears, new object[] { far.gameObject.AddComponent<SphereCollider>() });
        Host.Frames(15);
        Assert.False(guard.IsAlerted);

        onTriggerEnter.Invoke(ears, new object[] { near.gameObject.AddComponent<SphereCollider>() });
        Host.Frames(15);
        Assert.True(guard.IsCurrentBehaviourOfType<InvestigateSound>());
        // The guard heard and did not see: it investigates the near intruder's exact position and
        // stays out of battle.
        Assert.Equal(near.transform.position, guard.lastHeardNoisePos);
        Assert.False(guard.IsInBattle);
    }

    [Fact]
    public void TeamsInfoHolderKeepsTheRelationsOfTheSave()
    {
        NewWorld();
        // ClearData empties the player save, so what the new holder restores can only come from
        // this test's SaveGame.
        PlayerSaveManager.ClearData();
        TeamsInfoHolder holder = new GameObject("Teams").AddComponent<TeamsInfoHolder>();
        Host.Frame();
        TeamsInfo.Info.MakeEnemy(1, 3);
        // The enmity is saved here; destroying the holder and resetting TeamsInfo remove it, and
        // the new holder must bring it back.
        EventManager.Instance.SaveGame();

        // As in Unity, Destroy finishes only at the end of a frame, hence the Host.Frame after
        // each Destroy in these tests.
        Object.Destroy(holder.gameObject);
        Host.Frame();
        TeamsInfo.Reset();
        Assert.False(TeamsInfo.Info.IsEnemy(1, 3));
        new GameObject("Teams").AddComponent<TeamsInfoHolder>();
        Host.Frame();

        Assert.True(TeamsInfo.Info.IsEnemy(3, 1));
    }

    /// <summary>
    /// A spawner of the level with one set: the template of a bandit, kept inactive with its AI off.
    /// </summary>
    private static Spawner MakeSpawner(int maxCount)
    {
        GameObject template = new GameObject("Bandit");
        // The template stays inactive with its AI off; the spawned copy is expected to have its AI
        // enabled and no SpawnerTemplate.
        template.SetActive(false);
        template.AddComponent<SpawnerTemplate>();
        template.AddComponent<TargetScript>().myTeamID = 2;
        template.AddComponent<NavmeshInterface>();
        template.AddComponent<HealthScript>();
        template.AddComponent<Target>();
        BaseScript ai = template.AddComponent<BaseScript>();
        ai.idleBehaviour = template.AddComponent<Wander>();
        ai.enabled = false;
        template.AddComponent<NPCSaver>();
        template.AddComponent<PopulationNPCHandler>();
        // The spawner is activated only after its sets and maxCount are set, so its start sees
        // them.
        Spawner spawner = World.Make<Spawner>("Spawner");
        spawner.transform.position = new Vector3(10, 0, 10);
        SpawnerSet set = new SpawnerSet();
        set.ObjectsToSpawn.Add(new SpawnObject { ObjectToSpawn = template });
        World.Set(spawner, "sets", new List<SpawnerSet> { set });
        World.Set(spawner, "maxCount", maxCount);
        spawner.gameObject.SetActive(true);
        return spawner;
    }

    [Fact]
    public void SpawnerCreatesAStartedNPCUnderPopulationControl()
    {
        NewWorld();
        Spawner spawner = MakeSpawner(5);
        // Population is read before Use and compared relatively, since other objects may already
        // count.
        int population = PopulationNPCHandler.Population;

        spawner.Use(true);
        Host.Frames(3);

        // Instantiate names copies with "(Clone)", which tells the spawned bandit from the
        // template.
        BaseScript bandit = System.Array.Find(Object.FindObjectsOfType<BaseScript>(), x => x.name == "Bandit(Clone)");
        Assert.NotNull(bandit);
        Assert.True(bandit.enabled);
        Assert.InRange((bandit.transform.position - spawner.transform.position).magnitude, 0, 0.5f);
        Assert.Null(bandit.GetComponent<SpawnerTemplate>());
        Assert.Equal(population + 1, PopulationNPCHandler.Population);
        Host.Frames(20);
        Assert.True(bandit.IsCurrentBehaviourOfType<Wander>());

        spawner.Clear();
        Host.Frame();
        // Clear plus one frame must take the copy out of the population count again.
        Assert.Equal(population, PopulationNPCHandler.Population);
    }

    [Fact]
    public void SpawnerAtItsMaximumCreatesNoMore()
    {
        NewWorld();
        Spawner spawner = MakeSpawner(1);
        // With maxCount 1 the second Use must add nothing.
        spawner.Use(false);
        Host.Frames(3);
        spawner.Use(false);
        Host.Frames(3);

        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<BaseScript>(), x => x.name == "Bandit(Clone)"));
    }

    [Fact]
    public void SpawnerClearRemovesEveryGroupItMade()
    {
        NewWorld();
        Spawner spawner = MakeSpawner(5);
        // Two uses with room for 5 copies; Clear must remove all of them.
        spawner.Use(false);
        Host.Frames(3);
        spawner.Use(false);
        Host.Frames(3);

        spawner.Clear();
        Host.Frame();

        Assert.Empty(System.Array.FindAll(Object.FindObjectsOfType<BaseScript>(), x => x.name == "Bandit(Clone)"));
    }

    /// <summary>
    /// A guard placed in the level, saved under its key: its body's bones carry hit boxes.
    /// </summary>
    private static NPCStateSaver MakePlacedGuard(bool providerOnBody = false, bool withRoot = true)
    {
        GameObject guard = new GameObject("Guard");
        // Inactive while built, so the savers start only at SetActive(true), once the hierarchy,
        // root and key are in place.
        guard.SetActive(false);
        Transform body = new GameObject("Body").transform;
        body.SetParent(guard.transform);
        Transform spine = new GameObject("Spine").transform;
        spine.SetParent(body);
        spine.gameObject.AddComponent<HitBox>();
        Transform head = new GameObject("Head").transform;
        head.SetParent(spine);
        head.localPosition = new Vector3(0, 0.5f, 0);
        head.gameObject.AddComponent<HitBox>();
        // The position saver goes on the guard or, with providerOnBody, on Body; its root is Body,
        // or null when withRoot is false.
        World.Set((providerOnBody ? body.gameObject : guard).AddComponent<NPCPositionSaver>(), "root", withRoot ? body : null);
        NPCStateSaver saver = guard.AddComponent<NPCStateSaver>();
        // Every placed guard uses the key "guard 1", so a guard made after a save reads the state
        // the previous one saved.
        World.Set(saver, "key", "guard 1");
        guard.SetActive(true);
        return saver;
    }

    [Fact]
    public void NPCStateSaverRestoresAPlacedGuardWhereTheSaveLeftIt()
    {
        NewWorld();
        PlayerSaveManager.ClearData();
        NPCStateSaver guard = MakePlacedGuard();
        guard.transform.position = new Vector3(5, 0, 5);
        guard.transform.rotation = Quaternion.Euler(0, 90, 0);
        Transform head = guard.transform.Find("Body/Spine/Head");
        // The head's world rotation is set apart from the guard's, so the save must keep bone
        // rotations as well as the guard's place.
        head.rotation = Quaternion.Euler(30, 0, 0);
        EventManager.Instance.SaveGame();

        Object.Destroy(guard.gameObject);
        Host.Frame();
        NPCStateSaver again = MakePlacedGuard();
        // One frame for the new guard to read its saved state.
        Host.Frame();

        Assert.Equal(new Vector3(5, 0, 5), again.transform.position);
        // Rotations are compared within 0.1 degree to allow for float error.
        Assert.InRange(Quaternion.Angle(Quaternion.Euler(0, 90, 0), again.transform.rotation), 0, 0.1f);
        Assert.InRange(Quaternion.Angle(Quaternion.Euler(30, 0, 0), again.transform.Find("Body/Spine/Head").rotation), 0, 0.1f);
    }

    [Fact]
    public void APositionSaverWithoutARootStillRestoresThePlaceOfItsNPC()
    {
        NewWorld();
        PlayerSaveManager.ClearData();
        // With withRoot false only the guard's own place is expected back.
        NPCStateSaver guard = MakePlacedGuard(withRoot: false);
        guard.transform.position = new Vector3(5, 0, 5);
        EventManager.Instance.SaveGame();

        Object.Destroy(guard.gameObject);
        Host.Frame();
        NPCStateSaver again = MakePlacedGuard(withRoot: false);
        Host.Frame();

        Assert.Equal(new Vector3(5, 0, 5), again.transform.position);
    }

    [Fact]
    public void NPCStateSaverWithoutARootRestoresAProviderOnAChild()
    {
        NewWorld();
        PlayerSaveManager.ClearData();
        // The position saver sits on Body, and Body is what gets moved.
        Transform body = MakePlacedGuard(true).transform.Find("Body");
        body.position = new Vector3(5, 0, 5);
        EventManager.Instance.SaveGame();

        // body.parent is the guard, so the whole guard is destroyed.
        Object.Destroy(body.parent.gameObject);
        Host.Frame();
        Transform again = MakePlacedGuard(true).transform.Find("Body");
        Host.Frame();

        Assert.Equal(new Vector3(5, 0, 5), again.position);
    }

    /// <summary>
    /// Gives an AI character its saved id and its talkable side (the NPC on a child), as its
    /// prefab has them.
    /// </summary>
    private static NPC MakeTalker(BaseScript ai, string key)
    {
        // This key is the id that NPC.GetNPC and KillNPC look up.
        World.Set(ai.gameObject.AddComponent<NPCStateSaver>(), "key", key);
        // The NPC is a child of the AI and is activated only after its alternatives are set to an
        // empty list.
        NPC npc = World.Make<NPC>("Talker");
        npc.transform.SetParent(ai.transform);
        World.Set(npc, "alternatives", new List<IDKeyPair>());
        npc.gameObject.SetActive(true);
        return npc;
    }

    [Fact]
    public void KillNPCKillsTheNPCOfTheIdUnlessItMayNotBeKilled()
    {
        NewWorld(1, 2);
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        NPC talker = MakeTalker(guard, "guard 1");
        BaseScript bandit = MakeNPC("Bandit", 2, new Vector3(0, 0, 10));
        Host.Frames(20);
        Assert.Same(talker, NPC.GetNPC("guard 1"));
        Assert.True(bandit.IsInBattle);

        // This SetKillAlowementState leaves state at its default, and the KillNPC after it must
        // leave the guard alive.
        RunAction<SetKillAlowementState>(guard.gameObject, action => World.Set(action, "npc", new SceneObjectReference()));
        RunAction<KillNPC>(guard.gameObject, action => World.Set(action, "key", "guard 1"));
        Assert.False(guard.healthScript.IsDead);

        RunAction<SetKillAlowementState>(guard.gameObject, action =>
        {
            World.Set(action, "npc", new SceneObjectReference());
            // With state true the second KillNPC must kill the guard, disable its AI and end the
            // bandit's fight.
            World.Set(action, "state", true);
        });
        RunAction<KillNPC>(guard.gameObject, action => World.Set(action, "key", "guard 1"));
        Host.Frames(20);

        Assert.True(guard.healthScript.IsDead);
        Assert.False(guard.enabled);
        Assert.False(bandit.IsInBattle);
    }

    [Fact]
    public void ChangeBehaviourSendsAStandingNPCWandering()
    {
        NewWorld();
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        // With these peaceful behaviours the guard is expected in StayStill, still at the origin
        // after 20 frames.
        guard.gameObject.AddComponent<PeacefulBehaviour>();
        guard.gameObject.AddComponent<StayStill>();
        guard.gameObject.AddComponent<WanderBehaviour>();
        MakeTalker(guard, "guard 1");
        Host.Frames(20);
        Assert.True(guard.IsCurrentBehaviourOfType<StayStill>());
        Assert.Equal(Vector3.zero, guard.transform.position);

        RunAction<ChangeBehaviour>(guard.gameObject, action =>
        {
            World.Set(action, "npc", new SceneObjectReference());
            // The type picks Wander; the WanderBehaviour component must become current and move
            // the guard.
            World.Set(action, "type", PeacefulBehaviour.BehaviourType.Wander);
        });
        Host.Frames(50);

        Assert.True(guard.IsCurrentBehaviourOfType<WanderBehaviour>());
        Assert.NotEqual(Vector3.zero, guard.transform.position);
    }

    /// <summary>
    /// The player as the game scene holds it (PlayerTests' rig), the application manager, and the
    /// start's scenes with the empty one that every travel passes through.
    /// </summary>
    private static Player TravellingPlayer()
    {
        Player player = PlayerTests.Rig();
        new GameObject("Application").AddComponent<ApplicationManager>();
        Program.RegisterScenes();
        return player;
    }

    [Fact]
    public void TeleportTakesThePlayerToTheEntryPointOfTheNextLevelAndSavesItThere()
    {
        NewWorld();
        Player player = TravellingPlayer();
        Host.RegisterScene("Level B", () =>
        {
            new GameObject("Audio").AddComponent<AudioManager>();
            EntryPoint entry = World.Make<EntryPoint>("From A");
            // The entry's tag matches the "door" of the Transfer below.
            World.Set(entry, "entryTag", "door");
            entry.transform.position = new Vector3(50, 0, 0);
            entry.gameObject.SetActive(true);
        });
        Teleport teleport = World.Make<Teleport>("Door to B");
        // The path has the form the Scene stub gives a scene loaded by name,
        // "Assets/Scenes/Name.unity".
        World.Set(teleport, "transfer", new Transfer(new SceneReference("Assets/Scenes/Level B.unity"), "door"));
        teleport.gameObject.SetActive(true);

        teleport.OnUse(player);
        Host.Frames(250);

        Assert.Equal("Level B", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(50, 0, 0), player.transform.position);
        // The arrival is saved under "playerLocation" with the scene name and the entry's
        // position.
        Transfer spawn = PlayerSaveManager.LoadSave<Transfer>("playerLocation");
        Assert.Equal("Level B", spawn.Scene.SceneName);
        Assert.Equal(new Vector3(50, 0, 0), spawn.Position);
    }

    [Fact]
    public void ATransferToAMissingEntryPointOnTheMapTurnsAsTheMap()
    {
        NewWorld();
        GlobalMapController map = new GameObject("Map").AddComponent<GlobalMapController>();
        map.transform.rotation = Quaternion.Euler(0, 90, 0);
        // No EntryPoint is tagged "nowhere", so the Transfer is expected to take the
        // GlobalMapController's position and rotation; no frame is needed.
        Transfer transfer = new Transfer(new SceneReference("Assets/Scenes/Global map.unity"), "nowhere");

        Assert.Equal(map.transform.position, transfer.Position);
        Assert.Equal(map.transform.rotation, transfer.Rotation);
    }

    [Fact]
    public void EncounterPutsThePlayerAtAStartPositionWithNewNPCsAndLeavingReturnsToTheMap()
    {
        NewWorld(1, 2);
        Player player = TravellingPlayer();
        player.transform.position = new Vector3(7, 0, 7);
        Host.RegisterScene("Ambush", () =>
        {
            new GameObject("Audio").AddComponent<AudioManager>();
            new GameObject("Encounter").AddComponent<EncounterController>();
            new GameObject("Start").AddComponent<EncounterStartPosition>().transform.position = new Vector3(20, 0, 0);
            new GameObject("AI controller").AddComponent<ControllerScript>();
        });
        Host.RegisterScene("Global map", () =>
        {
            new GameObject("Audio").AddComponent<AudioManager>();
            new GameObject("Time").AddComponent<TimeCounter>();
            GameObject character = new GameObject("Map character");
            character.AddComponent<UnityEngine.AI.NavMeshAgent>();
            new GameObject("Model").AddComponent<Animator>().transform.SetParent(character.transform);
            character.AddComponent<GlobalMapCharacter>();
        });
        // The map character's place before the encounter, where LeaveEncounter must put it back.
        PlayerSaveManager.AddSave("Globalmap character info", new GlobalMapCharacter.CharacterInfo { position = new Vector3(3, 0, 4), rotation = Quaternion.identity });
        PlayerSaveManager.AddSave("NPCs: Ambush", new List<NPCSaver.SaveData> { new NPCSaver.SaveData { prefabPath = "NPC/Bandit" } });

        // The Transfer carries the player's place (7, 0, 7), yet the player must end at the
        // encounter's start, (20, 0, 0).
        ApplicationManager.Instance.LoadEncounter(new Transfer(new SceneReference("Assets/Scenes/Ambush.unity"), player.transform.position, player.transform.rotation));
        Host.Frames(250);

        Assert.Equal("Ambush", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(EncounterController.IsEncounterLevel);
        Assert.Equal(new Vector3(20, 0, 0), player.transform.position);
        // The bandits saved for this encounter before are forgotten: it starts anew.
        Assert.Null(PlayerSaveManager.LoadSave<List<NPCSaver.SaveData>>("NPCs: Ambush"));

        ApplicationManager.Instance.LeaveEncounter(new SceneReference("Assets/Scenes/Global map.unity"));
        Host.Frames(250);

        Assert.Equal("Global map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(EncounterController.IsEncounterLevel);
        Assert.Equal(new Vector3(3, 0, 4), GlobalMapCharacter.Instance.transform.position);
    }

    [Fact]
    public void OpenedAndRevealedLocationsAreSavedAtTheNextSaveAndShownOnTheMap()
    {
        NewWorld();
        PlayerSaveManager.ClearData();
        ItemDatabaseFile.Make(World.DataPath);
        new GameObject("Items").AddComponent<ItemDatabase>();
        LocationOpener opener = World.Make<LocationOpener>("Opener");
        World.Set(opener, "locationID", "farm");
        opener.gameObject.SetActive(true);
        LocationRevealer revealer = World.Make<LocationRevealer>("Revealer");
        World.Set(revealer, "scene", new SceneReference("Assets/Scenes/Farm.unity"));
        World.Set(revealer, "tags", new List<string> { "gate" });
        revealer.gameObject.SetActive(true);
        Button questDone = new GameObject("Quest done").AddComponent<Button>();
        // onClick.Invoke below calls the listeners directly, so Button's active and interactable
        // check in Press is not involved.
        questDone.onClick.AddListener(opener.OpenLocation);
        questDone.onClick.AddListener(revealer.RevealLocation);

        questDone.onClick.Invoke();
        // Opening is not saved at once; the key appears only with the next SaveGame.
        Assert.False(PlayerSaveManager.HasKey(GlobalMapLocation.Key + "farm"));
        EventManager.Instance.SaveGame();

        // The map, on its next visit.
        GlobalMapLocation farm = World.Make<GlobalMapLocation>("Farm");
        World.Set(farm, "id", "farm");
        farm.gameObject.SetActive(true);
        GlobalMapEntryPoint gate = World.Make<GlobalMapEntryPoint>("Farm gate");
        // The gate's Teleport names the Farm scene and the tag "gate" that the revealer listed.
        World.Set(gate.gameObject.AddComponent<Teleport>(), "transfer", new Transfer(new SceneReference("Assets/Scenes/Farm.unity"), "gate"));
        gate.gameObject.SetActive(true);
        Host.Frames(30);

        Assert.True(farm.gameObject.activeSelf);
        Assert.True(gate.IsVisible);
        Assert.True(gate.IsOpen);
    }

    [Fact]
    public void AClosedLocationOnTheMapOpensWhenItsSavedStateOpens()
    {
        NewWorld();
        PlayerSaveManager.ClearData();
        ItemDatabaseFile.Make(World.DataPath);
        new GameObject("Items").AddComponent<ItemDatabase>();
        GlobalMapLocation farm = World.Make<GlobalMapLocation>("Farm");
        World.Set(farm, "id", "farm");
        farm.gameObject.SetActive(true);
        Host.Frames(30);
        // With no saved key the location is expected to hide itself within 30 frames.
        Assert.False(farm.gameObject.activeSelf);

        // Setting the key while the location is inactive must still open it within 60 frames.
        PlayerSaveManager.AddSave(GlobalMapLocation.Key + "farm", true);
        Host.Frames(60);

        Assert.True(farm.gameObject.activeSelf);
    }

    [Fact]
    public void AIIrritantOnceActivatedSendsAGuardThatSeesItToCheck()
    {
        NewWorld();
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        guard.gameObject.AddComponent<AlertAndCheck>();
        AIIrritant radio = new GameObject("Radio").AddComponent<AIIrritant>();
        radio.transform.position = new Vector3(0, 1, 8);
        // Physics tells the lure's trigger that the guard came in.
        typeof(AIIrritant).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(radio, new object[] { guard.gameObject.AddComponent<SphereCollider>() });
        // Before Activate the guard in range must not be alerted.
        Host.Frames(40);
        Assert.False(guard.IsAlerted);

        radio.Activate();
        Host.Frames(40);

        Assert.True(guard.IsCurrentBehaviourOfType<AlertAndCheck>());
        Assert.True(guard.IsAlerted);
    }

    [Fact]
    public void NPCsMadeAtRunTimeAreSavedWithTheirSceneAndMadeAgainWhenTheAIStarts()
    {
        NewWorld();
        // Runs the InitializeOnLoad methods of the project's assembly, as Unity would at start.
        Host.RunInitializeOnLoadMethods(typeof(NPCSaveHandler).Assembly);
        PlayerSaveManager.ClearData();
        Spawner spawner = MakeSpawner(5);
        GameObject prefab = Host.MakePrefab(new GameObject("Bandit"));
        prefab.AddComponent<TargetScript>();
        prefab.AddComponent<NavmeshInterface>();
        prefab.AddComponent<Target>();
        prefab.AddComponent<BaseScript>().enabled = false;
        World.Set(prefab.AddComponent<NPCSaver>(), "prefabPath", "NPC/Bandit");
        // Registered under "NPC/Bandit", the same prefabPath its NPCSaver holds, so the saved NPC
        // can be made again through Resources.
        Resources.Register("NPC/Bandit", prefab);
        // Replacing the sets before Use means only the prefab is spawned; MakeSpawner's template
        // is also named Bandit and would give another "Bandit(Clone)".
        World.Set(spawner, "sets", new List<SpawnerSet> { new SpawnerSet { ObjectsToSpawn = new List<SpawnObject> { new SpawnObject { ObjectToSpawn = prefab } } } });
        spawner.Use(false);
        Host.Frames(3);
        TargetScript bandit = System.Array.Find(Object.FindObjectsOfType<TargetScript>(), x => x.name == "Bandit(Clone)");
        bandit.transform.position = new Vector3(3, 0, 4);
        bandit.myTeamID = 2;
        // Place, team and relation change after spawning, so the copy made again can only have
        // them from the save.
        bandit.SetPersonalRelation(1, TargetScript.RelationInfo.Relation.Friend);
        EventManager.Instance.SaveGame();

        Object.Destroy(bandit.gameObject);
        Host.Frame();
        EventManager.Instance.StartAI();
        Host.Frame();

        TargetScript again = System.Array.Find(Object.FindObjectsOfType<TargetScript>(), x => x.name == "Bandit(Clone)");
        Assert.NotNull(again);
        Assert.Equal(new Vector3(3, 0, 4), again.transform.position);
        Assert.Equal(2, again.myTeamID);
        Assert.Equal(TargetScript.RelationInfo.Relation.Friend, again.Relations[0].Value);
        Assert.True(again.GetComponent<BaseScript>().enabled);

        // A second start in the same scene makes no copies.
        EventManager.Instance.StartAI();
        Host.Frame();
        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<TargetScript>(), x => x.name == "Bandit(Clone)"));
    }

    [Fact]
    public void WaitForDialogueFacesThePlayerUntilThePlayerIsOutOfSight()
    {
        NewWorld();
        Player player = PlayerTests.Rig();
        player.tag = "Player";
        player.transform.position = new Vector3(3, 0, 3);
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        WaitForDialogue waiting = guard.gameObject.AddComponent<WaitForDialogue>();
        Host.Frame();

        guard.SetOverrideBehaviour(waiting, false);
        Host.Frames(100);
        Assert.True(guard.IsCurrentBehaviourOfType<WaitForDialogue>());
        // Within 5 degrees of the direction to the player at (3, 0, 3).
        Assert.InRange(Vector3.Angle(guard.transform.forward, player.transform.position - guard.transform.position), 0, 5);

        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(1.5f, 1, 1.5f);
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.2f);
        // A 45-degree turn points the thin side along (1, 0, 1), so the wall stands across the
        // line of sight at its midpoint (1.5, 0, 1.5).
        wall.transform.rotation = Quaternion.Euler(0, 45, 0);
        // Two frames suffice for the lost sight to end the wait.
        Host.Frames(2);
        Assert.False(guard.IsCurrentBehaviourOfType<WaitForDialogue>());
    }

    [Fact]
    public void WalkingInAnEncounterRegionStartsItsEncounterWhenThePlayerSaysYes()
    {
        NewWorld(1, 2);
        Player player = TravellingPlayer();
        Host.RegisterScene("Ambush", () =>
        {
            new GameObject("Audio").AddComponent<AudioManager>();
            new GameObject("Encounter").AddComponent<EncounterController>();
            new GameObject("Start").AddComponent<EncounterStartPosition>().transform.position = new Vector3(20, 0, 0);
        });
        GameObject canvas = Host.MakePrefab(new GameObject("Encounter canvas"));
        Link.ModalWindow question = canvas.AddComponent<Link.ModalWindow>();
        // part + "Button" gives the field names yesButton and noButton for the last two children.
        foreach (string part in new[] { "text", "yes", "no" })
        {
            GameObject child = new GameObject(part);
            child.transform.SetParent(canvas.transform, false);
            if (part == "text")
                World.Set(question, "textField", child.AddComponent<Text>());
            else
                World.Set(question, part + "Button", child.AddComponent<Button>());
        }
        EncounterHolder forest = World.Make<EncounterHolder>("Forest");
        EncounterHolder.EncounterInfo ambush = new EncounterHolder.EncounterInfo();
        World.Set(ambush, "scene", new SceneReference("Assets/Scenes/Ambush.unity"));
        World.Set(forest, "encounters", new List<EncounterHolder.EncounterInfo> { ambush });
        forest.gameObject.SetActive(true);
        GlobalMapCharacter character = World.Make<GlobalMapCharacter>("Map character");
        UnityEngine.AI.NavMeshAgent agent = character.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
        new GameObject("Model").AddComponent<Animator>().transform.SetParent(character.transform);
        World.Set(character, "encounterCanvas", canvas);
        World.Set(character, "encounterChance", 1f);
        World.Set(character, "encounterText", new Localization.LocalizedStringBundle());
        character.gameObject.SetActive(true);
        Host.Frame();

        Inventory.Instance.SetActive(false);
        // Physics tells the character it walks in the forest; a click sends it on.
        typeof(GlobalMapCharacter).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(character, new object[] { forest.gameObject.AddComponent<BoxCollider>() });
        agent.destination = new Vector3(0, 0, 100);
        Host.Frames(250);
        Link.ModalWindow shown = Object.FindObjectOfType<Link.ModalWindow>();
        Assert.NotNull(shown);
        // The question window must be up, with the agent stopped while it waits.
        Assert.True(agent.isStopped);

        shown.YesButton.onClick.Invoke();
        Host.Frames(250);

        Assert.Equal("Ambush", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(20, 0, 0), player.transform.position);
    }

    [Fact]
    public void CreateMonstersPutsTheMonstersAroundTheTaggedPlaceAndStartsThem()
    {
        NewWorld();
        QuestSystem.Tag den = World.Make<QuestSystem.Tag>("Den");
        World.Set(den, "objectTag", "den");
        den.transform.position = new Vector3(10, 0, 0);
        den.gameObject.SetActive(true);
        GameObject wolf = Host.MakePrefab(new GameObject("Wolf"));
        wolf.AddComponent<UnityEngine.AI.NavMeshAgent>();
        wolf.AddComponent<AnimalHealth>();
        wolf.AddComponent<TargetScript>().myTeamID = 3;
        wolf.AddComponent<Target>();
        wolf.AddComponent<BaseScript>().enabled = false;
        wolf.AddComponent<NPCSaver>();
        Host.Frame();

        RunAction<CreateMonsters>(den.gameObject, action =>
        {
            // Three entries with a null between two wolves; two copies are expected, so the null
            // entry makes none.
            World.Set(action, "monsters", new List<GameObject> { wolf, null, wolf });
            World.Set(action, "tag", "den");
            World.Set(action, "variableToSetToHealth", new DatabaseVaribleReference());
        });

        // Counted right after RunAction, with no frame in between.
        BaseScript[] wolves = System.Array.FindAll(Object.FindObjectsOfType<BaseScript>(), x => x.name == "Wolf(Clone)");
        Assert.Equal(2, wolves.Length);
        foreach (BaseScript made in wolves)
        {
            Assert.True(made.enabled);
            Assert.InRange((made.transform.position - den.transform.position).magnitude, 0, 2);
            Assert.True(made.GetComponent<AnimalHealth>().IsQuestIndependent);
        }
    }

    [Fact]
    public void ChangeFractionTurnsAGuardAgainstItsFormerTeam()
    {
        NewWorld(1, 2);
        BaseScript guard = MakeNPC("Guard", 1, Vector3.zero);
        NPC talker = MakeTalker(guard, "guard 1");
        MakeTarget("Villager", 1, new Vector3(0, 0, 10));
        Host.Frames(20);
        Assert.False(guard.IsInBattle);

        // With no NPC referenced, the machine's owner is the NPC itself.
        RunAction<ChangeFraction>(talker.gameObject, action =>
        {
            World.Set(action, "npc", new SceneObjectReference());
            World.Set(action, "fractionToBeSet", new FractionReference(2));
        });
        Host.Frames(20);

        // Team 2 is an enemy of team 1 by NewWorld(1, 2), so the guard turns on the team-1
        // Villager.
        Assert.Equal(2, guard.TargetScript.myTeamID);
        Assert.True(guard.IsInBattle);
        Assert.Equal("Villager", guard.targetTransform.name);
    }

    [Fact]
    public void ChangeFractionOnACharacterWithoutAnNPCLeavesItsTeam()
    {
        NewWorld(1, 2);
        Host.RunInitializeOnLoadMethods(typeof(SceneObject).Assembly);
        BaseScript wolf = null;
        // wolf is assigned only when the scene's builder runs, so LoadScene and a frame must come
        // before wolf is read.
        Host.RegisterScene("Den", () => World.Set((wolf = MakeNPC("Wolf", 1, Vector3.zero)).gameObject.AddComponent<SceneObject>(), "id", "wolf"));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Den");
        Host.Frame();
        var reference = new SceneObjectReference();
        World.Set(reference, "id", "wolf");
        RunAction<ChangeFraction>(new GameObject("Quest holder"), action =>
        {
            World.Set(action, "npc", reference);
            World.Set(action, "fractionToBeSet", new FractionReference(2));
        });

        // The wolf has a SceneObject but no NPC, and its team must stay 1.
        Assert.Equal(1, wolf.TargetScript.myTeamID);
    }

    [Fact]
    public void AShotOnAHitBoxHurtsItsCharacterByThePartsMultiplier()
    {
        World.Fresh();
        HealthScript guard = new GameObject("Guard").AddComponent<HealthScript>();
        GameObject head = new GameObject("Head");
        head.transform.SetParent(guard.transform, false);
        // The head is placed 10 units ahead on z, in world space after parenting without keeping
        // its world position.
        head.transform.position = new Vector3(0, 0, 10);
        head.AddComponent<SphereCollider>();
        head.AddComponent<HitBox>().damageMultiplier = 2;
        // A linear curve from (0, 1) to (1, 1) gives 1 everywhere between 0 and 1.
        AnimationCurve flat = AnimationCurve.Linear(0, 1, 1, 1);

        // ~0 sets every bit of the layer mask, so no layer is left out.
        HitHelper.MakeShoot(new Bullet(10, 100, 0, flat, 0, 0, flat, flat), new GameObject("Muzzle").transform, ~0,
            QueryTriggerInteraction.Ignore, null, null, 0, null);

        // The expected 80 includes the head's damageMultiplier of 2.
        Assert.Equal(80, guard.health);
    }
}
