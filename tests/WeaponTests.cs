using System.Collections.Generic;
using TacticalAI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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
        BaseScript ai = AITests.MakeNPC("Guard", 1, Vector3.zero);
        ai.gameObject.AddComponent<AIAudioListener>();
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
    /// A character of the team with 100 health, marked for turrets, whose body part (a hit box)
    /// passes the damage it takes on to its health.
    /// </summary>
    private static HealthScript MakeCharacter(int team, Vector3 position)
    {
        GameObject go = new GameObject("Character " + team);
        go.transform.position = position;
        go.AddComponent<TargetScript>().myTeamID = team;
        go.AddComponent<Target>();
        go.AddComponent<Weaponry.TargetMarker>();
        HealthScript health = go.AddComponent<HealthScript>();
        GameObject body = new GameObject("Body");
        body.transform.SetParent(go.transform, false);
        body.transform.localPosition = new Vector3(0, 1, 0);
        body.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        body.AddComponent<HitBox>();
        return health;
    }

    private static float Taken(HealthScript character)
    {
        return 100 - character.health;
    }

    [Fact]
    public void ATurretTurnsToTheEnemyAndShootsIt()
    {
        NewWorld();
        GameObject turret = MakeTurret(MakeBullet(10, 50, AnimationCurve.Linear(0, 1, 1, 1)));
        HealthScript friend = MakeCharacter(1, new Vector3(-10, 0, 10));
        HealthScript enemy = MakeCharacter(2, new Vector3(10, 0, 20));

        Host.Frames(200);

        Assert.InRange(Vector3.Angle(turret.transform.forward, new Vector3(10, 0, 20)), 0, 5);
        Assert.True(Taken(enemy) >= 10);
        Assert.Equal(0, Taken(friend));
    }

    [Fact]
    public void ATurretStopsShootingWhenTheEnemyLeavesItsRange()
    {
        NewWorld();
        GameObject turret = MakeTurret(MakeBullet(1, 15, AnimationCurve.Linear(0, 1, 1, 1)));
        int stops = 0;
        World.Get<UnityEngine.Events.UnityEvent>(turret.GetComponent<Turret.StationaryGun>(), "onStopShooting").AddListener(() => stops++);
        HealthScript enemy = MakeCharacter(2, new Vector3(0, 0, 10));
        Host.Frames(100);
        Assert.True(Taken(enemy) > 0);

        enemy.transform.position = new Vector3(0, 0, 30);
        Host.Frames(100);

        Assert.Equal(1, stops);
    }

    [Fact]
    public void ShotDamageFallsOffWithDistance()
    {
        NewWorld();
        // Full damage at the muzzle, none at the end of the 50-unit range.
        MakeTurret(MakeBullet(100, 50, AnimationCurve.Linear(0, 1, 1, 0)));
        HealthScript enemy = MakeCharacter(2, new Vector3(0, 0, 25.5f));

        for (int i = 0; i < 200 && Taken(enemy) == 0; i++)
        {
            Host.Frame();
        }

        // The body's front face is 25 units away: half the range, half the damage.
        Assert.InRange(Taken(enemy), 49f, 51f);
    }

    /// <summary>
    /// An assault rifle in hand with the given rounds in its 30-round magazine, with the player's
    /// weapon skills at level 0.
    /// </summary>
    private static AssaultRifle MakeRifle(int rounds)
    {
        MakeSkills();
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

    /// <summary>
    /// The game scene as the player meets it: the start's persistent objects, and what the level
    /// adds for weapons: the item database (the inventory loads a pistol, 30 rounds for it... from
    /// it), the weapon list with its hide button, the HUD's weapon fields, the throw button, and the
    /// player's hit maker and target. The pistol's prefab is registered where the item names its model.
    /// </summary>
    private static Player MakeGame()
    {
        NewWorld();
        ItemDatabaseFile.Make(World.DataPath);
        new GameObject("Item database").AddComponent<ItemDatabase>();
        MakeSkills();
        MakeWeaponPrefab<Pistol>("Weapons/Pistol", new Modules.General.WeaponRecoil.RifleAudio());
        MakeWeaponPrefab<AssaultRifle>("Weapons/Rifle", new Modules.General.WeaponRecoil.RifleAudio());

        // Made first, so that the world's teardown ends it before the equipment it unsubscribes from.
        WeaponSelector selector = World.Make<WeaponSelector>("Weapon list");
        selector.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
        selector.gameObject.AddComponent<CanvasGroup>();
        World.Set(selector, "hideTextComponent", new GameObject("Hide text").AddComponent<Text>());
        new GameObject("Hide").AddComponent<WeaponHideButton>().transform.SetParent(selector.transform, false);
        Player player = Program.Persistent();
        selector.gameObject.SetActive(true);

        World.Set(UIManager.Instance, "weaponSkin", new GameObject("Weapon skin").AddComponent<Image>());
        World.Set(UIManager.Instance, "ammoCount", new GameObject("Ammo count").AddComponent<Text>());
        World.Set(UIManager.Instance, "message", new GameObject("Message").AddComponent<Text>());

        World.Set(player.gameObject.AddComponent<HitMaker>(), "hitLayers", (LayerMask)(~0));
        player.gameObject.AddComponent<TargetScript>().myTeamID = 1;
        player.gameObject.AddComponent<Sensors.DamageSensorDataProvider>();
        // The thrower's hands rest in their Idle state.
        Object.FindObjectOfType<Thrower>().GetComponent<Animator>().Play("Idle", 0, 5f);
        GameObject throwButton = new GameObject("Throw button");
        throwButton.AddComponent<CanvasGroup>();
        throwButton.AddComponent<EventTrigger>();
        throwButton.AddComponent<ThrowButton>();
        Host.Frames(5);
        return player;
    }

    /// <summary>
    /// The player's weapon skills at level 0, which scale damage and spread.
    /// </summary>
    private static void MakeSkills()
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
    }

    /// <summary>
    /// A firearm's model where its item names it: animator, sound player and the weapon's script.
    /// </summary>
    private static void MakeWeaponPrefab<T>(string path, Modules.General.WeaponRecoil.RifleAudio audio) where T : Firearm
    {
        GameObject prefab = new GameObject(path);
        prefab.SetActive(false);
        prefab.AddComponent<Animator>();
        prefab.AddComponent<PooledSoundPlayer>();
        T pistol = prefab.AddComponent<T>();
        World.Set(pistol, "ammoShell", new AmmoShell());
        World.Set(pistol, "gunRaycastStart", prefab.transform);
        World.Set(pistol, "gunRaycastEnd", prefab.transform);
        World.Set(pistol, "shootingPlace", prefab.transform);
        World.Set(pistol, "audioSound", audio);
        World.Set(pistol, "putAwayTime", 0.1f);
        Resources.Register(path, prefab);
    }

    /// <summary>
    /// A weapon of the inventory put in a free hand slot, as dropping it on the slot does (the
    /// model's prefab is active, as prefabs are when the game copies them).
    /// </summary>
    private static WeaponItem EquipWeapon(string name = null)
    {
        IconItem icon = Inventory.Instance.GetIcons().Find(x => x.Item is WeaponItem && x.Item.wearState != WearState.Player
            && (name == null || x.Item.Name == name));
        GameObject prefab = ObjectManager.Instance.GetPrefab(((WeaponItem)icon.Item).ModelPath);
        prefab.SetActive(true);
        Equpment.Instance.AddItem(icon);
        prefab.SetActive(false);
        Host.Frames(3);
        return (WeaponItem)icon.Item;
    }

    private static int InventoryRounds(string name = null)
    {
        IconItem icon = Inventory.Instance.GetIcons().Find(x => x.Item is AmmoItem && (name == null || x.Item.Name == name));
        return icon == null ? 0 : icon.Item.Count;
    }

    /// <summary>
    /// A copy of the item database's weapon (with its magazine as shipped), put in the inventory.
    /// </summary>
    private static WeaponItem ShippedWeapon(string name)
    {
        WeaponItem item = (WeaponItem)Inventory.AllItems.Find(x => x.Name == name).Copy();
        Inventory.Instance.CreateIcon(item);
        return item;
    }

    [Fact]
    public void ThePlayersPistolHitsWhatItAimsAt()
    {
        Player player = MakeGame();
        WeaponItem pistol = EquipWeapon();
        Assert.Same(pistol, player.UsedWeapon.WeaponItem);
        Assert.Equal(8, pistol.Ammo.Count);
        HealthScript enemy = MakeCharacter(2, new Vector3(0, 0.6f, 3));
        Host.Frame();

        // The fire button starts the attack; the fire clip's animation event fires the round.
        player.FPPlayer.Attack.TryStart();
        Assert.True(player.UsedWeapon.GetComponent<Animator>().GetBool("Fire"));
        player.UsedWeapon.gameObject.SendMessage("Shoot");

        // The pistol's damage (25), the magazine one round lighter, shown on the HUD.
        Assert.Equal(25, Taken(enemy), 3);
        Assert.Equal(7, pistol.Ammo.Count);
        Assert.Equal("7", World.Get<Text>(UIManager.Instance, "ammoCount").text);
        Assert.Empty(Debug.Logged);
    }

    [Fact]
    public void ReloadingMovesRoundsFromTheInventoryIntoTheMagazine()
    {
        Player player = MakeGame();
        WeaponItem pistol = EquipWeapon();
        player.FPPlayer.Attack.TryStart();
        player.UsedWeapon.gameObject.SendMessage("Shoot");
        player.UsedWeapon.gameObject.SendMessage("Shoot");
        player.FPPlayer.Attack.TryStop();
        Assert.Equal(6, pistol.Ammo.Count);

        // The reload button starts the reload; the animator plays its reload state to the end.
        Assert.True(player.FPPlayer.Reload.TryStart());
        Animator animator = player.UsedWeapon.GetComponent<Animator>();
        ReloadStateHandler state = ScriptableObject.CreateInstance<ReloadStateHandler>();
        state.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        state.OnStateExit(animator, animator.GetCurrentAnimatorStateInfo(0), 0);

        Assert.Equal(8, pistol.Ammo.Count);
        Assert.Equal(28, InventoryRounds());
        Assert.False(player.FPPlayer.Reload.Active);
        // Full, it cannot reload again.
        Assert.False(player.FPPlayer.Reload.TryStart());
        Assert.Empty(Debug.Logged);
    }

    [Fact]
    public void TheHideButtonPutsTheWeaponAwayAndTheChoiceIsSaved()
    {
        Player player = MakeGame();
        EquipWeapon();
        Weapon pistol = player.UsedWeapon;

        ((IPointerDownHandler)Object.FindObjectOfType<WeaponHideButton>()).OnPointerDown(new PointerEventData(EventSystem.current));
        Host.Frames(10);

        Assert.True(pistol.InHideState);
        Assert.False(pistol.gameObject.activeSelf);
        EventManager.Instance.SaveGame();
        Assert.Equal(new[] { true, false, false }, PlayerSaveManager.LoadSave<bool[]>("weaponVisibilityState"));

        ((IPointerDownHandler)Object.FindObjectOfType<WeaponHideButton>()).OnPointerDown(new PointerEventData(EventSystem.current));
        Host.Frame();
        Assert.False(pistol.InHideState);
        Assert.True(pistol.gameObject.activeSelf);
        Assert.Empty(Debug.Logged);
    }

    [Fact]
    public void ZoomAimsThePistolUntilTheZoomEnds()
    {
        Player player = MakeGame();
        EquipWeapon();
        Pistol pistol = (Pistol)player.UsedWeapon;
        Animator animator = pistol.GetComponent<Animator>();

        // The zoom button asks the weapon to zoom; its animator enters and leaves the zoom states.
        Assert.True(player.FPPlayer.Zoom.TryStart());
        Assert.True(animator.GetBool("ZoomOn"));
        ScriptableObject.CreateInstance<ZoomInStateHandler>().OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        Assert.True(pistol.IsZoomed);

        Assert.True(player.FPPlayer.Zoom.TryStop());
        Assert.True(animator.GetBool("ZoomOff"));
        ScriptableObject.CreateInstance<ZoomOutStateHandler>().OnStateExit(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        Assert.False(pistol.IsZoomed);
        Assert.Empty(Debug.Logged);
    }

    [Fact]
    public void ASwipeOnTheWeaponListTakesTheNextWeaponAndTheChoiceIsSaved()
    {
        Player player = MakeGame();
        WeaponItem first = EquipWeapon();
        // The database's rifle, bought, goes to the other hand.
        WeaponItem second = (WeaponItem)Inventory.AllItems.Find(x => x.Name == "Rifle").Copy();
        second.wearState = WearState.Inventory;
        Inventory.Instance.CreateIcon(second);
        Assert.Same(second, EquipWeapon());
        Weapon firstWeapon = player.UsedWeapon;
        Assert.Same(first, firstWeapon.WeaponItem);
        Assert.Equal(2, player.WeaponCount);

        // A swipe to the right across half the list.
        PointerEventData swipe = new PointerEventData(EventSystem.current);
        swipe.pressPosition = new Vector2(100, 50);
        swipe.position = new Vector2(250, 50);
        ((IEndDragHandler)Object.FindObjectOfType<WeaponSelector>()).OnEndDrag(swipe);
        Host.Frames(15);

        Assert.Same(second, player.UsedWeapon.WeaponItem);
        Assert.True(player.UsedWeapon.gameObject.activeSelf);
        Assert.False(firstWeapon.gameObject.activeSelf);
        EventManager.Instance.SaveGame();
        Assert.Equal(1, PlayerSaveManager.LoadSave<int>("selectedWeaponIndex"));
        Assert.Empty(Debug.Logged);
    }

    /// <summary>
    /// The RPG's model: the launcher with its loaded rocket (trigger off until launched, an
    /// explosive), the points its muzzle check runs between and where a blocked launch explodes.
    /// </summary>
    private static void MakeRPGPrefab()
    {
        GameObject prefab = new GameObject("RPG");
        prefab.SetActive(false);
        prefab.AddComponent<Animator>();
        RPG rpg = prefab.AddComponent<RPG>();
        GameObject rocket = new GameObject("Rocket");
        rocket.transform.SetParent(prefab.transform, false);
        rocket.transform.localPosition = new Vector3(0, 0, 0.5f);
        SphereCollider trigger = rocket.AddComponent<SphereCollider>();
        trigger.radius = 0.1f;
        trigger.isTrigger = true;
        trigger.enabled = false;
        rocket.AddComponent<Rigidbody>();
        rocket.AddComponent<Weaponry.Explosive>();
        RPGRocket script = rocket.AddComponent<RPGRocket>();
        World.Set(script, "trigger", trigger);
        World.Set(script, "layerForWeapon", new SingleUnityLayer());
        foreach (string point in new[] { "raycastStart", "raycastEnd", "failExplosionPosition" })
        {
            Transform child = new GameObject(point).transform;
            child.SetParent(prefab.transform, false);
            World.Set(rpg, point, child);
        }
        World.Get<Transform>(rpg, "raycastEnd").localPosition = new Vector3(0, 0, 1);
        Resources.Register("Weapons/RPG", prefab);
    }

    [Fact]
    public void AnRPGRocketExplodesWhereItHitsAndHurtsWhatIsNear()
    {
        Player player = MakeGame();
        MakeRPGPrefab();
        WeaponItem item = ShippedWeapon("RPG");
        EquipWeapon("RPG");
        Weapon rpg = player.UsedWeapon;
        Assert.Same(item, rpg.WeaponItem);
        HealthScript near = MakeCharacter(2, new Vector3(0, 0, 10));
        HealthScript far = MakeCharacter(2, new Vector3(30, 0, 10));
        Host.Frame();

        // The attack starts the fire animation, whose state launches the rocket.
        player.FPPlayer.Attack.TryStart();
        Animator animator = rpg.GetComponent<Animator>();
        ScriptableObject.CreateInstance<FireStateHandler>().OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        Assert.Equal(0, item.Ammo.Count);
        RPGRocket flying = System.Array.Find(Object.FindObjectsOfType<RPGRocket>(), x => x.transform.parent == null);

        // It flies to the ground by the enemy and hits it.
        GameObject ground = new GameObject("Ground");
        Collider groundCollider = ground.AddComponent<BoxCollider>();
        flying.transform.position = new Vector3(0, 0.2f, 9);
        flying.gameObject.SendMessage("OnCollisionEnter", new Collision(groundCollider));

        Assert.True(Taken(near) > 50);
        Assert.Equal(0, Taken(far));
        Assert.Empty(Debug.Logged);
    }

    /// <summary>
    /// The bow's model: the bow with its nocked arrow (collider off and body kinematic until shot).
    /// </summary>
    private static void MakeBowPrefab()
    {
        GameObject prefab = new GameObject("Bow");
        prefab.SetActive(false);
        prefab.AddComponent<Animator>();
        prefab.AddComponent<PooledSoundPlayer>();
        Bow bow = prefab.AddComponent<Bow>();
        World.Set(bow, "audioSound", new Modules.General.WeaponRecoil.RifleAudio());
        GameObject arrow = new GameObject("Arrow");
        arrow.transform.SetParent(prefab.transform, false);
        BoxCollider collider = arrow.AddComponent<BoxCollider>();
        collider.size = new Vector3(0.02f, 0.02f, 0.8f);
        collider.enabled = false;
        Rigidbody body = arrow.AddComponent<Rigidbody>();
        body.isKinematic = true;
        Arrow script = arrow.AddComponent<Arrow>();
        World.Set(script, "arrowCollider", collider);
        World.Set(script, "body", body);
        World.Set(script, "arrowLayer", new SingleUnityLayer());
        Resources.Register("Weapons/Bow", prefab);
    }

    [Fact]
    public void TheBowsArrowHurtsWhatItHitsAndTheNextComesFromTheInventory()
    {
        Player player = MakeGame();
        MakeBowPrefab();
        WeaponItem item = ShippedWeapon("Bow");
        Inventory.Instance.CreateIcon(item.Ammo.Copy(5));
        EquipWeapon("Bow");
        Weapon bow = player.UsedWeapon;
        Assert.Same(item, bow.WeaponItem);
        HealthScript enemy = MakeCharacter(2, new Vector3(0, 0, 10));
        Host.Frame();

        // The attack starts the fire animation, whose state looses the arrow.
        Assert.True(player.FPPlayer.Attack.TryStart());
        Animator animator = bow.GetComponent<Animator>();
        ScriptableObject.CreateInstance<FireStateHandler>().OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        player.FPPlayer.Attack.TryStop();
        Assert.Equal(0, item.Ammo.Count);
        Arrow flying = System.Array.Find(Object.FindObjectsOfType<Arrow>(), x => x.transform.parent == null);
        Assert.False(bow.GetComponentInChildren<Arrow>(true).gameObject.activeSelf);

        // It flies into the enemy's body.
        flying.transform.position = enemy.transform.position + Vector3.up;
        flying.gameObject.SendMessage("OnCollisionEnter", new Collision(enemy.GetComponentInChildren<Collider>()));
        Assert.Equal(80, Taken(enemy), 3);

        // The reload takes the next arrow from the inventory and nocks it.
        Assert.True(player.FPPlayer.Reload.TryStart());
        ScriptableObject.CreateInstance<ReloadStateHandler>().OnStateExit(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        Assert.Equal(1, item.Ammo.Count);
        Assert.Equal(4, InventoryRounds("Arrows"));
        Assert.True(bow.GetComponentInChildren<Arrow>(true).gameObject.activeSelf);
        Assert.Empty(Debug.Logged);
    }

    [Fact]
    public void TheShotgunReloadsShellByShell()
    {
        Player player = MakeGame();
        MakeWeaponPrefab<Shotgun>("Weapons/Shotgun", new ShotgunAudio());
        WeaponItem item = ShippedWeapon("Shotgun");
        Inventory.Instance.CreateIcon(item.Ammo.Copy(10));
        EquipWeapon("Shotgun");
        Weapon shotgun = player.UsedWeapon;
        Animator animator = shotgun.GetComponent<Animator>();

        // The reload asks for as many shells as fit (six, it ships empty); each pass of the reload state loads one.
        Assert.True(player.FPPlayer.Reload.TryStart());
        ReloadBullets pass = ScriptableObject.CreateInstance<ReloadBullets>();
        for (int i = 0; i < 6; i++)
        {
            animator.Play("Reload", 0, 0f);
            pass.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
            pass.OnStateUpdate(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        }
        ScriptableObject.CreateInstance<ReloadStateHandler>().OnStateExit(animator, animator.GetCurrentAnimatorStateInfo(0), 0);

        Assert.Equal(6, item.Ammo.Count);
        Assert.Equal(4, InventoryRounds("Shells 12x70"));
        Assert.False(animator.GetBool("Reload"));
        Assert.Empty(Debug.Logged);
    }

    [Fact]
    public void TheCrosshairTellsWhenAnEnemyWithinReachIsAimedAt()
    {
        MakeGame();
        EquipWeapon();
        // The HUD's crosshair: characters on the Default layer are enemies, shown red.
        Crosshair crosshair = World.Make<Crosshair>("Crosshair");
        crosshair.gameObject.AddComponent<Image>();
        System.Type setupType = typeof(Crosshair).GetNestedType("LayerSetup", System.Reflection.BindingFlags.NonPublic);
        System.Array layers = System.Array.CreateInstance(setupType, 1);
        object enemies = System.Activator.CreateInstance(setupType);
        World.Set(enemies, "layerName", "Default");
        World.Set(enemies, "layerColor", Color.red);
        World.Set(enemies, "isEnemy", true);
        layers.SetValue(enemies, 0);
        World.Set(crosshair, "layerView", layers);
        crosshair.gameObject.SetActive(true);
        Host.Frame();
        Assert.False(crosshair.AimingEnemy);

        HealthScript enemy = MakeCharacter(2, new Vector3(0, 0.6f, 20));
        Host.Frame();
        Assert.True(crosshair.AimingEnemy);
        Assert.Equal(Color.red, crosshair.GetComponent<Image>().color);

        Object.Destroy(enemy.gameObject);
        Host.Frames(2);
        Assert.False(crosshair.AimingEnemy);
        Assert.Empty(Debug.Logged);
    }

    [Fact]
    public void HoldingTheThrowButtonChargesAThrowAndReleasingItThrowsTheGrenade()
    {
        Player player = MakeGame();
        GameObject grenade = new GameObject("Items/Grenade");
        grenade.SetActive(false);
        grenade.AddComponent<Rigidbody>().isKinematic = true;
        Resources.Register("Items/Grenade", grenade);
        Thrower thrower = Object.FindObjectOfType<Thrower>();
        World.Set(thrower, "speedOverTime", new AnimationCurve(new Keyframe(0, 2), new Keyframe(1, 12)));
        World.Set(thrower, "weaponHolderAnimator", World.Get<PlayerWeapon>(player, "weaponHolder").gameObject.AddComponent<Animator>());
        World.Set(thrower, "anchor", thrower.transform);
        EventTrigger trigger = Object.FindObjectOfType<ThrowButton>().GetComponent<EventTrigger>();

        // The grenade of the item database is worn in the fast-weapon slot.
        Inventory.Instance.CreateIcon(SQLite.GetAllItems().Find(x => x.Name == "Grenade").Copy());
        IconItem icon = Inventory.Instance.GetIcons().Find(x => x.Item.Name == "Grenade");
        Equpment.Instance.AddItem(icon);
        Host.Frames(2);
        Assert.True(thrower.Active);

        // Held for half a second, the throw charges; released, the throw animation lets it go.
        trigger.OnPointerDown(new PointerEventData(null));
        Host.Frames(25);
        Assert.True(thrower.IsThrowing);
        Rigidbody held = thrower.GetComponentInChildren<Rigidbody>();
        trigger.OnPointerUp(new PointerEventData(null));
        Host.Frame();
        thrower.gameObject.SendMessage("Throw");

        Assert.Null(held.transform.parent);
        Assert.False(held.isKinematic);
        Assert.True(held.velocity.magnitude > 10);
        Assert.Equal(2, icon.Item.Count);
        // The world has no wear sounds: only their warning is logged.
        Assert.DoesNotContain(Debug.Logged, x => !x.StartsWith("Warning: No sound named"));
    }

    [Fact]
    public void AimAssistTurnsTheViewToAnEnemyInReachOnlyWhenTurnedOn()
    {
        MakeGame();
        // The saves and settings of this world, as the game's start loads them.
        PlayerSaveManager.Reload();
        Transform view = Object.FindObjectOfType<FPCamera>().transform;
        view.gameObject.AddComponent<AimHelper>();
        HealthScript enemy = MakeCharacter(2, new Vector3(4, 0, 20));
        enemy.gameObject.AddComponent<AutoAimDataProvider>();
        Vector3 toEnemy = enemy.transform.position - view.position;
        Host.Frames(100);
        Assert.Equal(0, Vector3.Angle(view.forward, Vector3.forward), 1);

        SettingsController.Instance.GetSetting("aim is turned on", false).Value = true;
        Host.Frames(300);

        Assert.True(Vector3.Angle(view.forward, toEnemy) < Vector3.Angle(Vector3.forward, toEnemy) / 2);
        Assert.Empty(Debug.Logged);
    }
    [Fact]
    public void AimAssistTurnsToAnEnemyWithoutAimData()
    {
        MakeGame();
        PlayerSaveManager.Reload();
        Transform view = Object.FindObjectOfType<FPCamera>().transform;
        view.gameObject.AddComponent<AimHelper>();
        HealthScript enemy = MakeCharacter(2, new Vector3(4, 0, 20));
        Vector3 toEnemy = enemy.transform.position - view.position;
        SettingsController.Instance.GetSetting("aim is turned on", false).Value = true;

        Host.Frames(300);

        Assert.True(Vector3.Angle(view.forward, toEnemy) < Vector3.Angle(Vector3.forward, toEnemy) / 2);
        Assert.Empty(Debug.Logged);
    }
    [Fact]
    public void TheRevolverReloadsOneRoundAtEachPassOfItsReloadState()
    {
        Player player = MakeGame();
        MakeWeaponPrefab<Revolver>("Weapons/Revolver", new Modules.General.WeaponRecoil.RifleAudio());
        WeaponItem item = ShippedWeapon("Revolver");
        Inventory.Instance.CreateIcon(item.Ammo.Copy(10));
        EquipWeapon("Revolver");
        Animator animator = player.UsedWeapon.GetComponent<Animator>();

        // The reload tells the animator to load six rounds (it ships empty); its reload state loops that often.
        Assert.True(player.FPPlayer.Reload.TryStart());
        ReloadStateHandler state = ScriptableObject.CreateInstance<ReloadStateHandler>();
        for (int i = 0; i < 6; i++)
        {
            state.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
            state.OnStateExit(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        }

        Assert.Equal(6, item.Ammo.Count);
        Assert.Equal(4, InventoryRounds("Ammo .44 Magnum"));
        Assert.False(player.FPPlayer.Reload.Active);
        Assert.Empty(Debug.Logged);
    }
    [Fact]
    public void TheSniperScopeHidesTheWeaponWhileZoomedAndAStateThatDisablesItRestoresIt()
    {
        Player player = MakeGame();
        MakeWeaponPrefab<SniperRifle>("Weapons/Sniper", new SniperAudio());
        AmmoItem loaded = new AmmoItem("AmmoItem", 98, "Sniper rounds", "", 0.01f, 1, ItemSize.Zero, "Assets/Resources/Icons/Sniper rounds.prefab", "Sniper rounds", 5, CALIBER.None, WearTypes.None, WearState.Inventory);
        Inventory.Instance.CreateIcon(new WeaponItem("WeaponItem", 99, "Sniper", "", 5, 1500, ItemSize.Zero, "Assets/Resources/Icons/Sniper.prefab", "Sniper", "Weapons/Sniper", CALIBER.None, 5, 100, 100, 5, 0, WearTypes.RightHand | WearTypes.LeftHand, WearState.Inventory, loaded));
        EquipWeapon("Sniper");
        Camera weaponCamera = new GameObject("Weapon camera").AddComponent<Camera>();
        weaponCamera.gameObject.AddComponent<WeaponCamera>();
        Animator animator = player.UsedWeapon.GetComponent<Animator>();
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

        // The zoom state's scope comes up after its delay and hides the weapon's model.
        Assert.True(player.FPPlayer.Zoom.TryStart());
        SniperZoomHandler zoom = ScriptableObject.CreateInstance<SniperZoomHandler>();
        World.Set(zoom, "delay", 0.2f);
        zoom.OnStateEnter(animator, info, 0);
        zoom.OnStateUpdate(animator, info, 0);
        Assert.True(weaponCamera.enabled);
        Host.Frames(15);
        zoom.OnStateUpdate(animator, info, 0);
        Assert.False(weaponCamera.enabled);

        // A state that disables the scope drops the zoom and brings both back when it ends.
        SniperZoomDisabler disabler = ScriptableObject.CreateInstance<SniperZoomDisabler>();
        disabler.OnStateEnter(animator, info, 0);
        Assert.False(player.FPPlayer.Zoom.Active);
        Assert.True(weaponCamera.enabled);
        disabler.OnStateExit(animator, info, 0);
        Assert.True(player.FPPlayer.Zoom.Active);
        Assert.False(weaponCamera.enabled);

        zoom.OnStateExit(animator, info, 0);
        Assert.True(weaponCamera.enabled);
        Assert.Empty(Debug.Logged);
    }
}
