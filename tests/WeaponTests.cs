using System.Collections.Generic;
using TacticalAI;
using UnityEngine;
using Xunit;

/// <summary>
/// Weapons, combat and the sensors around them: what the player's shots and noise do to the world.
/// </summary>
public class WeaponTests
{
    /// <summary>
    /// A fresh world with teams 1 and 2, enemies of each other, and the scene's AI controller.
    /// </summary>
    private static void NewWorld()
    {
        World.Fresh();
        TeamsInfo asset = ScriptableObject.CreateInstance<TeamsInfo>();
        List<Team> teams = new List<Team>();
        for (int id = 1; id <= 2; id++)
        {
            Team team = new Team();
            World.Set(team, "id", id);
            teams.Add(team);
        }
        World.Set(asset, "teams", teams);
        World.Set(asset, "enemies", new List<TeamsInfo.TeamsPair> { new TeamsInfo.TeamsPair(1, 2) });
        Resources.Register("AI/Teams info", asset);
        TeamsInfo.Reset();
        new GameObject("AI controller").AddComponent<ControllerScript>();
    }

    /// <summary>
    /// A guard whose hearing is an AIAudioListener on its trigger sphere.
    /// </summary>
    private static BaseScript MakeGuard()
    {
        GameObject go = new GameObject("Guard");
        go.AddComponent<TargetScript>().myTeamID = 1;
        go.AddComponent<NavmeshInterface>();
        go.AddComponent<AnimationScript>();
        go.AddComponent<HealthScript>();
        go.AddComponent<GunScript>();
        go.AddComponent<Target>();
        go.AddComponent<AIAudioListener>();
        BaseScript ai = go.AddComponent<BaseScript>();
        ai.combatBehaviour = go.AddComponent<BattleBehaviour>();
        ai.searchBehaviour = go.AddComponent<Search>();
        ai.investigateBehaviour = go.AddComponent<InvestigateSound>();
        ai.idleBehaviour = go.AddComponent<Wander>();
        return ai;
    }

    /// <summary>
    /// Something of the given team that makes noise (loudness 10, heard up to 20 units).
    /// </summary>
    private static Collider MakeNoise(int team, Vector3 position)
    {
        GameObject go = new GameObject("Noise");
        go.transform.position = position;
        go.AddComponent<TargetScript>().myTeamID = team;
        go.AddComponent<AIAudioSensorDataProvider>();
        SphereCollider trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        return trigger;
    }

    [Fact]
    public void AGuardHearsALoudEnemyInItsHearingSphere()
    {
        NewWorld();
        BaseScript guard = MakeGuard();
        Host.Frames(5);
        Collider noise = MakeNoise(2, new Vector3(8, 0, 0));

        // Physics tells the guard that the noise entered its trigger.
        guard.gameObject.SendMessage("OnTriggerEnter", noise);
        Host.Frames(15);

        Assert.True(guard.IsCurrentBehaviourOfType<InvestigateSound>());
    }

    [Fact]
    public void QuietFriendlyAndLeftNoisesAreNotHeard()
    {
        NewWorld();
        BaseScript guard = MakeGuard();
        Host.Frames(5);
        // At 12 units the loudness 10 falls to 4, under the threshold 5.
        guard.gameObject.SendMessage("OnTriggerEnter", MakeNoise(2, new Vector3(12, 0, 0)));
        guard.gameObject.SendMessage("OnTriggerEnter", MakeNoise(1, new Vector3(1, 0, 0)));
        Collider left = MakeNoise(2, new Vector3(2, 0, 0));
        guard.gameObject.SendMessage("OnTriggerEnter", left);
        guard.gameObject.SendMessage("OnTriggerExit", left);
        Host.Frames(15);

        Assert.False(guard.IsAlerted);
        Assert.Null(guard.lastHeardNoisePos);
    }
}
