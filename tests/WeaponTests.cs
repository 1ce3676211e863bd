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
    public void AFriendsOrADepartedEnemysNoiseIsNotHeard()
    {
        NewWorld();
        BaseScript guard = MakeGuard();
        Host.Frames(5);
        guard.gameObject.SendMessage("OnTriggerEnter", MakeNoise(1, new Vector3(1, 0, 0)));
        Collider left = MakeNoise(2, new Vector3(2, 0, 0));
        guard.gameObject.SendMessage("OnTriggerEnter", left);
        guard.gameObject.SendMessage("OnTriggerExit", left);
        Host.Frames(15);

        Assert.False(guard.IsAlerted);
        Assert.Null(guard.lastHeardNoisePos);
    }

    /// <summary>
    /// A body that takes the shots' damage, as a character's damage handler does.
    /// </summary>
    private class Body : MonoBehaviour, IDamagable
    {
        public float taken;

        public void Damage(float amount, Transform source, DamageInfo.DamageType type, TargetScript provider)
        {
            taken += amount;
        }

        public bool IsDead => false;
    }

    private static Bullet MakeBullet(float damage, float range, AnimationCurve falloff)
    {
        return new Bullet(damage, range, 0f, falloff, 0, 0f, AnimationCurve.Linear(0, 1, 1, 0), AnimationCurve.Linear(0, 1, 1, 1));
    }

    /// <summary>
    /// A turret of team 1 as its prefab holds it: a joint turning about Y, the gun on it and a
    /// 40-unit sensor sphere.
    /// </summary>
    private static GameObject MakeTurret(Bullet bullet)
    {
        GameObject turret = new GameObject("Turret");
        turret.SetActive(false);
        turret.AddComponent<TargetScript>().myTeamID = 1;
        Turret.TurretJoint joint = turret.AddComponent<Turret.TurretJoint>();
        World.Set(joint, "forwardAxisScaller", 1f);
        Turret.StationaryGun gun = turret.AddComponent<Turret.StationaryGun>();
        World.Set(gun, "bulletInfo", bullet);
        World.Set(gun, "shootingMask", (LayerMask)(~0));
        World.Set(gun, "shootingRate", 5f);
        GameObject sensor = new GameObject("Sensor");
        sensor.transform.SetParent(turret.transform, false);
        SphereCollider sphere = sensor.AddComponent<SphereCollider>();
        sphere.radius = 40;
        sphere.isTrigger = true;
        sensor.AddComponent<Turret.TurretTargetProvider>();
        turret.SetActive(true);
        return turret;
    }

    /// <summary>
    /// A character of the team that turrets may aim at, with its body's collider.
    /// </summary>
    private static Body MakeCharacter(int team, Vector3 position)
    {
        GameObject go = new GameObject("Character " + team);
        go.transform.position = position;
        go.AddComponent<TargetScript>().myTeamID = team;
        go.AddComponent<Target>();
        go.AddComponent<Weaponry.TargetMarker>();
        GameObject body = new GameObject("Body");
        body.transform.SetParent(go.transform, false);
        body.transform.localPosition = new Vector3(0, 1, 0);
        body.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        return body.AddComponent<Body>();
    }

    [Fact]
    public void ATurretTurnsToTheEnemyAndShootsIt()
    {
        NewWorld();
        GameObject turret = MakeTurret(MakeBullet(10, 50, AnimationCurve.Linear(0, 1, 1, 1)));
        Body friend = MakeCharacter(1, new Vector3(-10, 0, 10));
        Body enemy = MakeCharacter(2, new Vector3(10, 0, 20));

        Host.Frames(200);

        Assert.InRange(Vector3.Angle(turret.transform.forward, new Vector3(10, 0, 20)), 0, 5);
        Assert.True(enemy.taken >= 10);
        Assert.Equal(0, friend.taken);
    }

    [Fact]
    public void ShotDamageFallsOffWithDistance()
    {
        NewWorld();
        // Full damage at the muzzle, none at the end of the 50-unit range.
        MakeTurret(MakeBullet(100, 50, AnimationCurve.Linear(0, 1, 1, 0)));
        Body enemy = MakeCharacter(2, new Vector3(0, 0, 25.5f));

        for (int i = 0; i < 200 && enemy.taken == 0; i++)
        {
            Host.Frame();
        }

        // The body's front face is 25 units away: half the range, half the damage.
        Assert.InRange(enemy.taken, 49f, 51f);
    }

    /// <summary>
    /// An assault rifle in hand with the given rounds in its 30-round magazine, with the player's
    /// weapon skills at level 0.
    /// </summary>
    private static AssaultRifle MakeRifle(int rounds)
    {
        StatStateHolder stats = World.Make<StatStateHolder>();
        List<Stat> skills = new List<Stat>();
        foreach (string key in new[] { "weapon_usage", "accuracy" })
        {
            Stat stat = new Stat();
            World.Set(stat, "key", key);
            skills.Add(stat);
        }
        World.Set(stats, "stats", skills);
        stats.gameObject.SetActive(true);
        new GameObject("Audio").AddComponent<AudioManager>();

        GameObject go = new GameObject("Rifle");
        go.SetActive(false);
        go.AddComponent<Animator>();
        go.AddComponent<PooledSoundPlayer>();
        AssaultRifle rifle = go.AddComponent<AssaultRifle>();
        World.Set(rifle, "ammoShell", new AmmoShell());
        World.Set(rifle, "audioSound", new Modules.General.WeaponRecoil.RifleAudio());
        go.SetActive(true);
        AmmoItem ammo = new AmmoItem("AmmoItem", 1, "Rounds", "", 0.01f, 1, ItemSize.Zero, "", "Rounds", rounds, CALIBER.None, WearTypes.None, WearState.None);
        WeaponItem item = new WeaponItem("WeaponItem", 1, "Rifle", "", 3, 900, ItemSize.Zero, "", "Rifle", "Weapons/Rifle", CALIBER.None, 30, 100, 50, 40, 10, WearTypes.None, WearState.Player, ammo);
        rifle.Initialize(item, null, null);
        return rifle;
    }

    [Fact]
    public void AnEmptyMagazineFiresNothingAndStopsTheFireAnimation()
    {
        World.Fresh();
        AssaultRifle rifle = MakeRifle(1);
        Animator animator = rifle.GetComponent<Animator>();
        rifle.Use(true);
        Assert.True(animator.GetBool("Fire"));

        // The fire clip's animation event fires a round; the last one empties the magazine.
        rifle.gameObject.SendMessage("Shoot");
        Assert.Equal(0, rifle.WeaponItem.Ammo.Count);
        Assert.False(animator.GetBool("Fire"));
        Assert.False(rifle.CanBeUsed());

        rifle.gameObject.SendMessage("Shoot");
        Assert.Equal(0, rifle.WeaponItem.Ammo.Count);
        Assert.Empty(Debug.Logged);
    }

    [Fact]
    public void WithoutAmmoInTheInventoryARifleCannotReload()
    {
        World.Fresh();
        AssaultRifle rifle = MakeRifle(10);

        Assert.False(rifle.CanReload());
    }
}
