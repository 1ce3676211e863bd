/*
 * Drives the player and its handlers through xUnit facts: health, energy, money, failure,
 * radiation, death, items used from the inventory, item scripts, weight, the flashlight, sleep,
 * cheats, hunger and thirst, worn special items, the detector and the day clock. Each test calls
 * World.Fresh, then Rig, which builds the persistent player over a started item database. Save
 * tests call SaveGame, then Restart, which opens a new session on the same folders, then Rig
 * again, and read what came back. Icon and Wear put an item into the inventory or an equipment
 * slot, Node builds state machine nodes, and Seconds turns game seconds into frames.
 */
using System.Collections.Generic;
using GalteVel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    // ---- the player as the game scene holds it ----

    /// <summary>The equipment, drop bag and inventory screens that the player subscribes to, as the
    /// start's first level makes them.</summary>
    internal static void Screens() => Program.Screens();

    /// <summary>The player with its first-person parts, handlers, weapon holder and flashlight, and the
    /// other objects that the start's first level keeps across scenes, over a started item database.</summary>
    internal static Player Rig()
    {
        // Runs in the game's order: saves are reloaded, resources registered, and the shipped
        // database written before ItemDatabase is added; then Program.Persistent makes the player,
        // and five frames let everything start. Unlike ItemsTests.StartDatabase, Rig does not call
        // World.Fresh, so tests do that first.
        PlayerSaveManager.Reload();
        Program.RegisterResources();
        ItemDatabaseFile.Make(World.DataPath);
        new GameObject("Items").AddComponent<ItemDatabase>();
        Player player = Program.Persistent();
        Host.Frames(5);
        return player;
    }

    /// <summary>A new session on the same save folder.</summary>
    static void Restart()
    {
        // The same persistent and data paths are kept, so the next Rig reads the saves just
        // written.
        Host.Reset(World.PersistentDataPath, World.DataPath);
    }

    /// <summary>An inventory icon of the item, as the inventory makes it.</summary>
    static IconItem Icon(BaseItem item)
    {
        // The icon gets its own GameObject. The inventory's Items list is replaced by a list
        // holding only this item, so the inventory's earlier items leave that list.
        IconItem icon = new GameObject(item.Name).AddComponent<IconItem>();
        icon.Initialize(item);
        Inventory.Instance.Items = new List<BaseItem> { item };
        return icon;
    }

    /// <summary>
    /// The special item worn in the slot of its wear type, its model's prefab registered at its ModelPath.
    /// </summary>
    static IconItem Wear(SpecialItem item, GameObject model)
    {
        // The model prefab is registered at the item's ModelPath before the item goes into its
        // slot, and a frame then lets the equipment take it.
        Resources.Register(item.ModelPath, model);
        IconItem icon = Icon(item);
        Equpment.Instance.AddItem(icon);
        Host.Frame();
        return icon;
    }

    static DrugItem Medkit()
    {
        // A single quick-select Medkit. The Medkit tests expect it to take the player from 40 to
        // about 90 health over its script time and to stop bleeding.
        return new DrugItem("DrugItem", 2, "Medkit", "Heals wounds.", 0.3f, 60, new ItemSize(1, 1), "", "Medkit", 1, "include: Medkit", WearTypes.QuickSelect, WearState.Inventory);
    }

    static ActionNode Node(NodeLayer layer)
    {
        // Each node gets a single enter, a multi-transition exit and a multi-action behaviour,
        // which the FailGame and daytime tests link with conditional transitions.
        ActionNode node = layer.CreateNode<ActionNode>();
        node.SetEnterBehaviour<SingleNodeEnterBehaviour>().SetNodeEnter<NodeEnter>();
        node.SetExitBehaviour<SingleNodeExitBehaviour>().SetNodeExit<MultiTransitionsNodeExit>();
        node.SetActionsBehaviour<MultiActionsNodeBehaviour>();
        return node;
    }

    static void Seconds(float seconds)
    {
        // Assumes 0.02 seconds per frame, so 1.5 seconds is 75 frames and 6 seconds is 300.
        Host.Frames(Mathf.RoundToInt(seconds / 0.02f));
    }

    // ---- jobs ----

    [Fact]
    public void PlayerSavesHealthEnergyMoneyAndFailureAndLoadsThemInTheNextSession()
    {
        // Health after 30 damage is 70. Energy may grow by up to 1 across the save and reload, and
        // the clock's time since start must come back within a second of its saved value.
        World.Fresh();
        Player player = Rig();
        player.DamageHandler.Damage(new DamageInfo(30f, null, DamageInfo.DamageType.Physical));
        player.EnergyHandler.Energy = 40f;
        player.Money = 250;
        player.FailGame();
        player.RadiationHandler.Irradiate(5f);
        double time = TimeCounter.Instance.TimeSinceStart;

        EventManager.Instance.SaveGame();
        Restart();
        player = Rig();

        Assert.Equal(70f, player.DamageHandler.CurrentHealth);
        Assert.InRange(player.EnergyHandler.Energy, 40f, 41f);
        Assert.Equal(250, player.Money);
        Assert.True(player.IsGameFailed);
        Assert.Equal(5f, player.RadiationHandler.Level);
        Assert.InRange(TimeCounter.Instance.TimeSinceStart, time, time + 1.0);
    }

    [Fact]
    public void DeathStopsTheGameplayInputAndTheLevelReloadRevivesThePlayer()
    {
        // 150 bullet damage kills the player. The death fires OnPlayerDie once, stops gameplay
        // input and shows the dead screen, and LevelReloadEnd must undo all of it with health back
        // at 100.
        World.Fresh();
        Player player = Rig();
        int deaths = 0;
        EventManager.Instance.OnPlayerDie += dead => deaths++;
        DeadScreen deadScreen = World.Make<DeadScreen>("Dead screen");
        deadScreen.gameObject.SetActive(true);
        // The dead screen must start hidden, so its later isActive shows that the death turned it
        // on.
        Assert.False(deadScreen.isActive);

        player.DamageHandler.Damage(new DamageInfo(150f, null, DamageInfo.DamageType.Bullet));

        Assert.True(player.FPPlayer.Dead.Active);
        Assert.False(player.DamageHandler.IsAlive);
        Assert.False(player.GetComponent<FPInputMobile>().AllowGameplayInput);
        Assert.Equal(1, deaths);
        Assert.True(deadScreen.isActive);

        EventManager.Instance.LevelReloadEnd();

        Assert.False(deadScreen.isActive);
        Assert.False(player.FPPlayer.Dead.Active);
        Assert.Equal(100f, player.DamageHandler.CurrentHealth);
        Assert.True(player.GetComponent<FPInputMobile>().AllowGameplayInput);
        Assert.False(player.FPController.StateEnabled("Dead"));
    }

    [Fact]
    public void FailGameNodeShowsTheFailScreenWhileThePlayerLives()
    {
        // The first node's FailGame action fails the game, and the transition to the second node
        // is conditioned on IsGameFailed. One update runs the action and the next takes the
        // transition.
        World.Fresh();
        Player player = Rig();
        CanvasGroup screen = World.Make<FailScreen>("Fail screen").gameObject.AddComponent<CanvasGroup>();
        screen.gameObject.SetActive(true);
        StateMachine machine = StateMachine.CreateStateMachine<StateMachine>();
        ActionsLayer layer = machine.GetStateMachineObject<ActionsLayer>();
        ActionNode node = Node(layer);
        ((MultiActionsNodeBehaviour)node.ActionsBehaviour).CreateAction<FailGame>();
        ActionNode failed = Node(layer);
        ConditionalTransition toFailed = StateMachineTests.Link<ConditionalTransition>(node, failed);
        World.Get<List<Condition>>(toFailed, "conditions").Add(machine.CreateStateMachineObject<IsGameFailed>());
        Host.Frame();
        // The fail screen's CanvasGroup starts transparent and must be opaque once the game has
        // failed.
        Assert.Equal(0f, screen.alpha);

        // The machine asset is cloned onto an owner to get a runtime instance;
        // CurrentNode.OriginalID maps the runtime node back to the asset node's ID.
        StateMachine runtime = machine.Clone(new GameObject("Owner"));
        runtime.Update();
        Host.Frame();
        runtime.Update();

        Assert.True(player.IsGameFailed);
        Assert.Equal(1f, screen.alpha);
        Assert.Equal(failed.ID, runtime.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);
    }

    [Fact]
    public void SetInputStateNodeEnablesTheInputItIsSetToEnable()
    {
        World.Fresh();
        Player player = Rig();
        // Input is locked first, so a single update of the SetInputState action set to Enabled has
        // a lock to release.
        EventManager.Instance.LockInput(player);
        StateMachine machine = StateMachine.CreateStateMachine<StateMachine>();
        var action = ((MultiActionsNodeBehaviour)Node(machine.GetStateMachineObject<ActionsLayer>()).ActionsBehaviour).CreateAction<SetInputState>();
        World.Set(action, "stateToBeSet", SetInputState.State.Enabled);

        machine.Clone(new GameObject("Owner")).Update();

        Assert.False(EventManager.Instance.IsInputFreezed);
    }

    [Fact]
    public void MedkitUsedFromTheInventoryHealsAndStopsBleedingOverItsScriptTime()
    {
        World.Fresh();
        // After 60 damage health is 40, and six seconds of the Medkit script bring it to about 90
        // and stop the bleeding. The used-up icon is destroyed, which only Unity's == null shows.
        Player player = Rig();
        player.DamageHandler.Damage(new DamageInfo(60f, null, DamageInfo.DamageType.Physical));
        player.BleedingHandler.AddBleeding(50f);
        IconItem icon = Icon(Medkit());

        ItemActions.UseItem(icon);
        Seconds(6f);

        Assert.InRange(player.DamageHandler.CurrentHealth, 88f, 92f);
        Assert.True(player.BleedingHandler.IsSafe);
        Assert.Equal(0, icon.Item.Count);
        Assert.True(icon == null);
    }

    [Fact]
    public void RunningItemScriptIsSavedAndGoesOnInTheNextSession()
    {
        World.Fresh();
        // Two seconds in, the Medkit has healed from 40 to about 60. The save keeps the running
        // script, so five seconds into the next session health is near 90.
        Player player = Rig();
        player.DamageHandler.Damage(new DamageInfo(60f, null, DamageInfo.DamageType.Physical));
        ItemActions.UseItem(Icon(Medkit()));
        Seconds(2f);
        float health = player.DamageHandler.CurrentHealth;
        Assert.InRange(health, 55f, 65f);

        EventManager.Instance.SaveGame();
        Restart();
        player = Rig();
        Seconds(5f);

        Assert.InRange(player.DamageHandler.CurrentHealth, 85f, 95f);
    }

    [Fact]
    public void EnergyDrinkQuickensRestForItsTimeAndABatteryRechargesTheFlashlight()
    {
        World.Fresh();
        // The energy drink raises GrowthSpeed by 4 for its 3 seconds, checked again at 3.5. The
        // battery takes the flashlight from 10 to 300, the full charge that
        // BatteryOnAFullFlashlightKeepsItAtFullCharge also expects.
        Player player = Rig();
        float growth = player.EnergyHandler.GrowthSpeed;
        player.EnergyHandler.Energy = 50f;
        FlashLight flashLight = player.GetComponentInChildren<FlashLight>();
        flashLight.BatteryCharge = 10f;

        ItemActions.UseItem(Icon(new EnergyItem("EnergyItem", 1, "Energy drink", "", 0.3f, 25, new ItemSize(1, 1), "", "EnergyDrink", 1, 3f, WearTypes.QuickSelect, WearState.Inventory)));
        ItemActions.UseItem(Icon(new BatteryItem("BatteryItem", 1, "Battery", "", 0.1f, 15, new ItemSize(1, 1), "", "Battery", 1, 100f, WearTypes.QuickSelect, WearState.Inventory)));

        Assert.Equal(growth + 4f, player.EnergyHandler.GrowthSpeed);
        Assert.Equal(300f, flashLight.BatteryCharge);
        Seconds(3.5f);
        Assert.Equal(growth, player.EnergyHandler.GrowthSpeed);
    }

    [Fact]
    public void WeightSwitchesBetweenNoneOverloadAndStuck()
    {
        // A weight of 60 is Overload, which lowers GrowthSpeed by 1. 80 is Stuck, which turns on
        // the controller's Stuck state, and 20 returns to None and undoes both. Each change raises
        // OnChangeState once, in that order.
        World.Fresh();
        Player player = Rig();
        List<WeightHandler.STATE> states = new List<WeightHandler.STATE>();
        player.OnChangeState += states.Add;
        float growth = player.EnergyHandler.GrowthSpeed;

        EventManager.Instance.UpdatePlayerItemsWeight(60f);
        Assert.Equal(growth - 1f, player.EnergyHandler.GrowthSpeed);
        EventManager.Instance.UpdatePlayerItemsWeight(80f);
        Assert.True(player.FPController.StateEnabled("Stuck"));
        EventManager.Instance.UpdatePlayerItemsWeight(20f);

        Assert.Equal(new[] { WeightHandler.STATE.Overload, WeightHandler.STATE.Stuck, WeightHandler.STATE.None }, states.ToArray());
        Assert.False(player.FPController.StateEnabled("Stuck"));
        Assert.Equal(growth, player.EnergyHandler.GrowthSpeed);
    }

    [Fact]
    public void FlashlightDrainsBlinksWhenEmptyAndKeepsItsChargeInTheSave()
    {
        // With a charge of 1 the light runs out within 1.5 seconds and blinks. Recharging 150
        // turns it on again, and the display reads just under half, which fits a full charge of
        // 300. The charge and the On state must survive a save and a new session.
        World.Fresh();
        Player player = Rig();
        Image level = World.Make<FlashlightChargeLevelDisplayer>("Charge").gameObject.AddComponent<Image>();
        level.gameObject.SetActive(true);
        FlashLight flashLight = player.GetComponentInChildren<FlashLight>();
        flashLight.BatteryCharge = 1f;

        player.FlashlightSwitch();
        Assert.Equal(FlashLight.STATE.On, flashLight.State);
        Seconds(1.5f);
        Assert.Equal(FlashLight.STATE.Blink, flashLight.State);
        flashLight.Recharge(150f);
        Seconds(1f);
        Assert.Equal(FlashLight.STATE.On, flashLight.State);
        Assert.InRange(level.fillAmount, 0.45f, 0.5f);

        EventManager.Instance.SaveGame();
        Restart();
        player = Rig();
        flashLight = player.GetComponentInChildren<FlashLight>();
        Assert.InRange(flashLight.BatteryCharge, 145f, 150f);
        Assert.Equal(FlashLight.STATE.On, flashLight.State);
    }

    [Fact]
    public void SleepPanelSpeedsTheClockToTheChosenHourAndTheWatchShowsIt()
    {
        // The panel is built inactive so its button and slider are set before it starts. Sleeping
        // 6 hours from 09:00 AM must move the clock about 6 hours within 40 seconds, restore the
        // time scale and show a time starting 03:. It must also destroy the panel and leave input
        // unfrozen.
        World.Fresh();
        Rig();
        GameObject panelGo = new GameObject("Sleep");
        panelGo.SetActive(false);
        SleepPanel panel = panelGo.AddComponent<SleepPanel>();
        Button sleep = World.Child<Button>(panelGo, "Sleep");
        Slider hours = World.Child<Slider>(panelGo, "Hours");
        hours.maxValue = 12f;
        World.Set(panel, "sleepButton", sleep);
        World.Set(panel, "timeSlider", hours);
        panelGo.SetActive(true);
        Text watch = World.Make<Watch>("Watch").gameObject.AddComponent<Text>();
        watch.gameObject.SetActive(true);
        Host.Frame();
        double start = TimeCounter.Instance.HoursSinceStart;
        float scale = TimeCounter.Instance.TimeScale;
        Assert.Equal("09:00 AM", watch.text);

        hours.value = 6f;
        sleep.onClick.Invoke();
        Seconds(40f);

        Assert.InRange(TimeCounter.Instance.HoursSinceStart - start, 6.0, 6.2);
        Assert.Equal(scale, TimeCounter.Instance.TimeScale);
        Assert.StartsWith("03:", watch.text);
        Assert.True(panelGo == null);
        Assert.False(EventManager.Instance.IsInputFreezed);
    }

    [Fact]
    public void CheatLineTurnsGodmodeOnSetsMoneyAndOpensTheLocations()
    {
        // A level is loaded first, and the cheat line's result field and event are set while it is
        // inactive. The entered lines turn godmode on, set money to 5000 and open every location,
        // which activates Village. Under godmode a second of running must not lower energy, and
        // the field is left empty.
        World.Fresh();
        Host.RegisterScene("Level", () => { });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level");
        Host.Frame();
        GameObject line = new GameObject("Cheats");
        line.SetActive(false);
        InputField field = line.AddComponent<InputField>();
        CheatManager cheats = line.AddComponent<CheatManager>();
        World.Set(cheats, "resultFields", new List<Text> { World.Child<Text>(line, "Result") });
        World.Set(cheats, "onCheatEntered", new CheatEvent());
        line.SetActive(true);
        Player player = Rig();
        GlobalMapLocation village = World.Make<GlobalMapLocation>("Village");

        field.onEndEdit.Invoke(Cheats.GodmodeCheat + " on");
        field.onEndEdit.Invoke(Cheats.MoneyCheat + " 5000");
        field.onEndEdit.Invoke(Cheats.OpenAllLocations);
        Assert.True(village.gameObject.activeSelf);
        float energy = player.EnergyHandler.Energy;
        player.FPController.MoveDirection = Vector3.forward;
        Seconds(0.2f);
        player.FPPlayer.Run.TryStart();
        Seconds(1f);

        Assert.Equal(5000, player.Money);
        Assert.True(player.FPPlayer.Run.Active);
        Assert.True(player.EnergyHandler.Energy >= energy);
        Assert.Equal("", field.text);
    }

    static HungryHandler.Hungry Meter(string image, float speed)
    {
        // A meter with the given speed that deals 1 damage at yellow and 5 at red, each with a
        // 1-second delay, plus a StatusImage of the same name with its Back and Highlight images.
        HungryHandler.Hungry meter = new HungryHandler.Hungry();
        World.Set(meter, "imageName", image);
        World.Set(meter, "hungrySpeed", speed);
        World.Set(meter, "yellowStateDamage", new ColorTransition.DamageData { damage = 1f, delay = 1f });
        World.Set(meter, "redStateDamage", new ColorTransition.DamageData { damage = 5f, delay = 1f });
        GameObject icon = new GameObject(image);
        StatusImage status = icon.AddComponent<StatusImage>();
        World.Set(status, "imageName", image);
        World.Set(status, "back", World.Child<Image>(icon, "Back"));
        World.Set(status, "highlight", World.Child<Image>(icon, "Highlight"));
        return meter;
    }

    static HungryHandler Hunger(Player player, float hungerSpeed, float thirstSpeed)
    {
        // The handler is added to the player's object, holding a hunger meter and a thirst meter
        // of the given speeds.
        HungryHandler handler = player.gameObject.AddComponent<HungryHandler>();
        World.Set(handler, "hungryLevel", Meter("hunger", hungerSpeed));
        World.Set(handler, "thirstyLevel", Meter("thirst", thirstSpeed));
        return handler;
    }

    [Fact]
    public void HungerRisesHurtsWhenHighFallsWithFoodAndIsSaved()
    {
        // Hunger at speed 100 reaches Red within 9 seconds and hurts, while thirst at 10 is still
        // None. Eating resets hunger to None and the damage stops. A handler added after the
        // reload with both speeds 0 must read the saved level back unchanged.
        World.Fresh();
        Player player = Rig();
        HungryHandler hunger = Hunger(player, 100f, 10f);

        Seconds(9f);
        Assert.Equal(ColorTransition.State.Red, hunger.HungryLevel.State);
        Assert.Equal(ColorTransition.State.None, hunger.ThirstyLevel.State);
        Assert.True(player.DamageHandler.CurrentHealth < 100f);

        ItemActions.UseItem(Icon(new FoodItem("FoodItem", 2, "Canned meat", "", 0.5f, 30, new ItemSize(1, 1), "", "CannedMeat", 1, "include: CannedMeat", 800f, WearTypes.QuickSelect, WearState.Inventory)));
        Assert.Equal(ColorTransition.State.None, hunger.HungryLevel.State);
        float health = player.DamageHandler.CurrentHealth;
        Seconds(1.5f);
        Assert.True(player.DamageHandler.CurrentHealth >= health);
        float level = hunger.HungryLevel.hungry;

        EventManager.Instance.SaveGame();
        Restart();
        player = Rig();
        hunger = Hunger(player, 0f, 0f);
        Host.Frame();

        Assert.Equal(level, hunger.HungryLevel.hungry);
    }

    [Fact]
    public void AReloadToAFullSavedMeterShowsItRed()
    {
        World.Fresh();
        // Hunger at speed 1000 is saved, then cleared by eating. LevelReloadEnd must restore the
        // saved level of 1000 together with its Red state.
        Player player = Rig();
        HungryHandler hunger = Hunger(player, 1000f, 0f);
        Seconds(1.2f);
        EventManager.Instance.SaveGame();
        ItemActions.UseItem(Icon(new FoodItem("FoodItem", 2, "Canned meat", "", 0.5f, 30, new ItemSize(1, 1), "", "CannedMeat", 1, "include: CannedMeat", 800f, WearTypes.QuickSelect, WearState.Inventory)));
        Assert.Equal(ColorTransition.State.None, hunger.HungryLevel.State);

        EventManager.Instance.LevelReloadEnd();
        Host.Frame();

        Assert.Equal(1000f, hunger.HungryLevel.hungry);
        Assert.Equal(ColorTransition.State.Red, hunger.HungryLevel.State);
    }

    [Fact]
    public void AThirstFeatureAddsItsAmountPerGameSecond()
    {
        World.Fresh();
        Player player = Rig();
        HungryHandler hunger = Hunger(player, 0f, 0f);
        // The handler is written into Player's auto-property backing field by name, so the feature
        // reaches it through the player. One second must add about one TimeScale of thirst, within
        // 10%.
        World.Set(player, "<HungryHandler>k__BackingField", hunger);
        Host.Frame();
        new GameObject("Salt").AddComponent<ChangeThirstAndHungerFeature>();

        Seconds(1f);

        Assert.InRange(hunger.ThirstyLevel.hungry, 0.9f * TimeCounter.Instance.TimeScale, 1.1f * TimeCounter.Instance.TimeScale);
    }

    [Fact]
    public void ArmorWithoutFeaturesIsWornWithArmorSlots()
    {
        // With ArmorSlotsManager present, a plain Cap with the Head wear type put into equipment
        // must end in the Player wear state.
        World.Fresh();
        Rig();
        new GameObject("Armor slots").AddComponent<ArmorSlotsManager>();
        ArmorItem cap = new ArmorItem("ArmorItem", 9, "Cap", "", 0.2f, 10, new ItemSize(1, 1), "", "Cap", 1, WearTypes.Head, WearState.Inventory);

        Equpment.Instance.AddItem(Icon(cap));
        Host.Frame();

        Assert.Equal(WearState.Player, cap.wearState);
    }

    [Fact]
    public void SpecialItemFeaturesHealIrradiateAndChargeWhileTheItemIsOn()
    {
        // The artifact in TechnicalSlotA carries heal 1, radiation 2 and battery 3 in its features
        // JSON, starting from 50 health, no radiation and an empty light. Over 2 seconds each must
        // grow by twice its value times TimeScale, within 10%; heal 1 gives 50 plus about 2 times
        // scale.
        World.Fresh();
        Player player = Rig();
        player.DamageHandler.Damage(new DamageInfo(50f, null, DamageInfo.DamageType.Physical));
        FlashLight flashLight = player.GetComponentInChildren<FlashLight>();
        flashLight.BatteryCharge = 0f;
        SpecialItem item = new SpecialItem("SpecialItem", 3, "Artifact", "", 1f, 500, new ItemSize(1, 1), "", "Artifact", "Items/Artifact",
            "{\"features\":[{\"featureName\":\"heal\",\"featureValue\":1},{\"featureName\":\"radiation\",\"featureValue\":2},{\"featureName\":\"battery\",\"featureValue\":3}]}",
            WearTypes.TechnicalSlotA, WearState.Inventory, 1);
        GameObject model = Host.MakePrefab(new GameObject("Artifact"));
        model.AddComponent<HealPlayerFeature>();
        model.AddComponent<IrradiatePlayerFeature>();
        model.AddComponent<ChargeBattery>();
        Wear(item, model);

        Seconds(2f);

        float scale = TimeCounter.Instance.TimeScale;
        Assert.InRange(player.DamageHandler.CurrentHealth, 50f + 1.8f * scale, 50f + 2.2f * scale);
        Assert.InRange(player.RadiationHandler.Level, 3.6f * scale, 4.4f * scale);
        Assert.InRange(flashLight.BatteryCharge, 5.4f * scale, 6.6f * scale);
    }

    [Fact]
    public void DetectorTextShowsItsOffsetOnceNotSummed()
    {
        World.Fresh();
        // With randomnessChance 1 and currentRandom 2, two seconds of updates must show 2.0: the
        // offset counted once, not added frame after frame.
        DetectorText detector = World.Make<DetectorText>("Display");
        Text display = detector.gameObject.AddComponent<Text>();
        World.Set(detector, "randomnessChance", 1f);
        World.Set(detector, "currentRandom", 2f);
        detector.gameObject.SetActive(true);

        Seconds(2f);

        Assert.Equal("2.0", display.text);
    }

    [Fact]
    public void DetectorTextShowsTheLevelOfARadiationZoneInSight()
    {
        // The zone is a trigger 1 by 4 by 1 centred at z 5, so its near face is at z 4.5, where
        // the marker must sit. The detector model has a Radiation ZoneDetector child and is worn
        // as the shipped Detector item; it must read 0.775, the display must show the same value,
        // and the dose must stay safe.
        World.Fresh();
        Player player = Rig();
        GameObject zone = new GameObject("Hot spot");
        zone.transform.position = new Vector3(0f, 0f, 5f);
        BoxCollider area = zone.AddComponent<BoxCollider>();
        area.isTrigger = true;
        area.size = new Vector3(1f, 4f, 1f);
        zone.AddComponent<DamageZone>();
        GameObject detectorGo = Host.MakePrefab(new GameObject("Detector"));
        DetectorController controller = detectorGo.AddComponent<DetectorController>();
        MeshRenderer markerRenderer = World.Child<MeshRenderer>(detectorGo, "Marker");
        markerRenderer.sharedMaterial = new Material((Shader)null);
        GameObject marker = markerRenderer.gameObject;
        World.Set(controller, "marker", marker);
        World.Set(controller, "distortionOverDistance", AnimationCurve.Linear(0f, 1f, 20f, 0f));
        World.Set(controller, "alphaOverDistance", AnimationCurve.Linear(0f, 1f, 20f, 0f));
        World.Set(controller, "pitchOverDistance", AnimationCurve.Linear(0f, 2f, 20f, 1f));
        World.Set(controller, "source", detectorGo.AddComponent<AudioSource>());
        World.Child<ZoneDetector>(detectorGo, "Radiation");
        Text display = World.Make<DetectorText>("Display").gameObject.AddComponent<Text>();
        display.gameObject.SetActive(true);
        Wear((SpecialItem)SQLite.GetAllItems().Find(x => x.Name == "Detector"), detectorGo);

        Seconds(2f);

        ZoneDetector radiation = player.GetComponentInChildren<ZoneDetector>();
        Assert.Equal(0.775f, radiation.Level, 3);
        Assert.Equal(radiation.Level, World.Get<float>(display.GetComponent<DetectorText>(), "currentValue"));
        Assert.Equal(4.5f, World.Get<GameObject>(player.GetComponentInChildren<DetectorController>(), "marker").transform.position.z, 3);
        Assert.True(player.RadiationHandler.IsSafeDose);
    }

    [Fact]
    public void DaytimeConditionLetsTheMachineOnAtNineAndTheMoonFollowsTheMonth()
    {
        // The shared TimeCounter is destroyed, so a TimeController starting at 8 with scale 3600
        // runs the clock at one game hour per real second. Sixty frames at 0.02 seconds are 1.2
        // game hours, taking the clock past 9, when the IsTimeOfDay condition must move the
        // machine from night to day.
        World.Fresh();
        Rig();
        Object.Destroy(TimeCounter.Instance.gameObject);
        GameObject clock = new GameObject("Sky");
        clock.SetActive(false);
        TimeController controller = clock.AddComponent<TimeController>();
        World.Set(controller, "startHour", 8f);
        World.Set(controller, "timeScale", 3600f);
        clock.SetActive(true);
        GameObject moon = new GameObject("Moon");
        moon.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        MeshRenderer moonRenderer = moon.AddComponent<MeshRenderer>();
        moonRenderer.sharedMaterial = new Material((Shader)null);
        MoonPhaseChanger phases = moon.AddComponent<MoonPhaseChanger>();
        List<Texture2D> textures = new List<Texture2D> { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        World.Set(phases, "phases", textures);
        StateMachine machine = StateMachine.CreateStateMachine<StateMachine>();
        ActionsLayer layer = machine.GetStateMachineObject<ActionsLayer>();
        ActionNode night = Node(layer);
        ActionNode day = Node(layer);
        ConditionalTransition toDay = StateMachineTests.Link<ConditionalTransition>(night, day);
        World.Get<List<Condition>>(toDay, "conditions").Add(machine.CreateStateMachineObject<IsTimeOfDayCondition>());
        Host.Frame();
        StateMachine runtime = machine.Clone(new GameObject("Owner"));
        runtime.Update();
        Host.Frame();
        Assert.Equal(night.ID, runtime.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);

        for (int i = 0; i < 60; i++)
        {
            runtime.Update();
            Host.Frame();
        }

        Assert.Equal(day.ID, runtime.GetStateMachineObject<ActionsLayer>().CurrentNode.OriginalID);
        // After that, the moon must show the first of its three phase textures.
        Assert.Same(textures[0], moonRenderer.material.mainTexture);
    }

    // ---- rules ----

    [Fact]
    public void ArmourFromAnItemCutsBulletsButNotHunger()
    {
        // A plate with armor 50 in TechnicalSlotB halves the first 20 bullet damage to 10, and
        // hunger damage ignores it at 20. After removal a bullet deals the full 20, so 100 minus
        // 10, 20 and 20 leaves 50.
        World.Fresh();
        Player player = Rig();
        GameObject model = Host.MakePrefab(new GameObject("Plate"));
        model.AddComponent<ChangeArmorFeature>();
        IconItem plate = Wear(new SpecialItem("SpecialItem", 4, "Plate", "", 1f, 500, new ItemSize(1, 1), "", "Plate", "Items/Plate",
            "{\"features\":[{\"featureName\":\"armor\",\"featureValue\":50}]}", WearTypes.TechnicalSlotB, WearState.Inventory, 1), model);

        player.DamageHandler.Damage(new DamageInfo(20f, null, DamageInfo.DamageType.Bullet));
        player.DamageHandler.Damage(new DamageInfo(20f, null, DamageInfo.DamageType.Hungry));
        Equpment.Instance.RemoveItem(plate);
        Host.Frame();
        player.DamageHandler.Damage(new DamageInfo(20f, null, DamageInfo.DamageType.Bullet));

        Assert.Equal(50f, player.DamageHandler.CurrentHealth);
    }

    [Fact]
    public void DeadPlayerTakesNoMoreDamageAndIsNotHealed()
    {
        // 100 physical damage kills the player. The next hit and the heal must change nothing, and
        // the Dead state starts only once.
        World.Fresh();
        Player player = Rig();
        int deaths = 0;
        player.FPPlayer.Dead.StartCallbacks += () => deaths++;

        player.DamageHandler.Damage(new DamageInfo(100f, null, DamageInfo.DamageType.Physical));
        player.DamageHandler.Damage(new DamageInfo(10f, null, DamageInfo.DamageType.Physical));
        player.DamageHandler.Heal(30f);

        Assert.Equal(1, deaths);
        Assert.Equal(0f, player.DamageHandler.CurrentHealth);
    }

    [Fact]
    public void ScriptWaitHoldsTheNextCommandsForItsTime()
    {
        // The script is registered under Item scripts/Delayed so ExecuteScript finds it by name.
        // Wait holds the heal for 2 seconds, so health is still 50 at 1.5 seconds; by 3.5 seconds
        // the heal of 20 over 1 second has run, giving about 70.
        World.Fresh();
        TextAsset script = new TextAsset("{ }\nWait() : 2;\nHeal(20) : 1");
        script.name = "Delayed";
        Resources.Register("Item scripts/Delayed", script);
        Player player = Rig();
        player.DamageHandler.Damage(new DamageInfo(50f, null, DamageInfo.DamageType.Physical));

        Object.FindObjectOfType<ScriptExecutor>().ExecuteScript("Delayed");
        Seconds(1.5f);
        Assert.Equal(50f, player.DamageHandler.CurrentHealth);
        Seconds(2f);

        Assert.InRange(player.DamageHandler.CurrentHealth, 69f, 71f);
    }

    [Fact]
    public void ScriptCommandWithASpaceBeforeItsSemicolonKeepsItsTime()
    {
        // The same heal of 20 over 1 second, written with a space before the semicolon, must still
        // finish within 2 seconds at about 70.
        World.Fresh();
        TextAsset script = new TextAsset("{ }\nHeal(20) : 1 ;");
        script.name = "Spaced";
        Resources.Register("Item scripts/Spaced", script);
        Player player = Rig();
        player.DamageHandler.Damage(new DamageInfo(50f, null, DamageInfo.DamageType.Physical));

        Object.FindObjectOfType<ScriptExecutor>().ExecuteScript("Spaced");
        Seconds(2f);

        Assert.InRange(player.DamageHandler.CurrentHealth, 69f, 71f);
    }

    [Fact]
    public void BatteryOnAFullFlashlightKeepsItAtFullCharge()
    {
        // The flashlight starts full here. A battery worth 100 must leave it at 300 with
        // ChargeAmount 1, never above full.
        World.Fresh();
        Player player = Rig();
        FlashLight flashLight = player.GetComponentInChildren<FlashLight>();

        ItemActions.UseItem(Icon(new BatteryItem("BatteryItem", 1, "Battery", "", 0.1f, 15, new ItemSize(1, 1), "", "Battery", 2, 100f, WearTypes.QuickSelect, WearState.Inventory)));

        Assert.Equal(300f, flashLight.BatteryCharge);
        Assert.Equal(1f, flashLight.ChargeAmount);
    }
}
