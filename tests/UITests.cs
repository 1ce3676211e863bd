/*
 * Builds UI components by hand inside a fresh or booted world and checks their behaviour after
 * running host frames. Fields are wired by name through Set. Components whose wiring must exist
 * before they wake are kept on inactive objects until set up. Settings that must outlast a session
 * are checked with Host.Reset followed by rebuilding, so a passing assert shows the value came
 * back from storage rather than from memory.
 */
using System.Collections.Generic;
using Localization;
using Performance;
using QualityManagment;
using QuestSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The UI jobs: language switching, graphics quality, the palmtop's skills page, the HUD's movable
/// buttons, behaviour levels by distance, and their rules.
/// </summary>
public class UITests
{
    /// <summary>
    /// Shorthand for World.Set, which assigns the named field on the target.
    /// </summary>
    private static void Set(object target, string field, object value) => World.Set(target, field, value);

    /// <summary>
    /// Builds a bundle holding the key's English and Russian texts as the localization manager
    /// resolves them when it is called.
    /// </summary>
    private static LocalizedStringBundle Bundle(string key)
    {
        return new LocalizedStringBundle(new[]
        {
            new LocalizedString(LocalizationManager.GetLocalized(key, SystemLanguage.English), SystemLanguage.English),
            new LocalizedString(LocalizationManager.GetLocalized(key, SystemLanguage.Russian), SystemLanguage.Russian)
        });
    }

    [Fact]
    public void LanguageButtonSwitchesLocalizedTexts()
    {
        World.Boot();
        var label = new GameObject("label");
        label.AddComponent<Text>();
        var localizator = label.AddComponent<TextLocalizator>();
        localizator.LocalizedString = Bundle("action.buy");
        var copy = new GameObject("copy");
        // The copy is inactive while its ReferencedTextLocalizator is wired, so the component's
        // Awake and OnEnable run only after the localizator field is set.
        copy.SetActive(false);
        copy.AddComponent<Text>();
        var referenced = copy.AddComponent<ReferencedTextLocalizator>();
        Set(referenced, "localizator", localizator);
        copy.SetActive(true);

        var button = new GameObject("russian").AddComponent<Button>();
        var switcher = button.gameObject.AddComponent<LanguageSwitcher>();
        Set(switcher, "language", SystemLanguage.Russian);
        button.onClick.AddListener(switcher.Switch);
        Host.Frame();
        // Before the switch, the label shows the English text.
        Assert.Equal("Buy", label.GetComponent<Text>().text);

        button.onClick.Invoke();
        Host.Frame();

        // After the switch, the current language is Russian. Both the label and the copy that
        // refers to it show the Russian text, and plain lookups follow the new language too.
        Assert.Equal(SystemLanguage.Russian, LocalizationManager.CurrentLanguage);
        Assert.Equal("Купить", label.GetComponent<Text>().text);
        Assert.Equal("Купить", copy.GetComponent<Text>().text);
        Assert.Equal("Пистолет", LocalizationManager.GetLocalized("Pistol"));
    }

    [Fact]
    public void MissingTextFallsBackToDefaultLanguageThenToKey()
    {
        World.Fresh();
        // A one-row table whose onlyEnglish entry has an English text and an empty Russian cell.
        Resources.Register(LocalizationManager.TextsPath, new TextAsset("Key\tEnglish\tRussian\nonlyEnglish\tHello\t\n"));
        LocalizationManager.CurrentLanguage = SystemLanguage.Russian;

        // With Russian current, the empty cell falls back to the English Hello and an unknown key
        // returns itself. With fallback turned off, an unknown key yields null.
        Assert.Equal("Hello", LocalizationManager.GetLocalized("onlyEnglish"));
        Assert.Equal("unknownKey", LocalizationManager.GetLocalized("unknownKey"));
        Assert.Null(LocalizationManager.GetLocalized("unknownKey", SystemLanguage.Unknown, false));
        var bundle = new LocalizedStringBundle(new[] { new LocalizedString("Sell", SystemLanguage.English) });
        // A bundle with no Russian entry still converts to its English text, and an empty bundle
        // converts to an empty string.
        Assert.Equal("Sell", (string)bundle);
        Assert.Equal(string.Empty, (string)new LocalizedStringBundle());
    }

    [Fact]
    public void LanguageIsKeptAndChangeIsOnlyRaisedOnRealChange()
    {
        World.Fresh();
        int raised = 0;
        UnityEngine.Events.UnityAction count = () => raised++;
        // The listener is removed in finally so the count can't reach other tests.
        LocalizationManager.OnLanguageChanged.AddListener(count);
        try
        {
            // Setting the same language twice must raise the change event once, and after
            // Host.Reset the language is still Russian.
            LocalizationManager.CurrentLanguage = SystemLanguage.Russian;
            LocalizationManager.CurrentLanguage = SystemLanguage.Russian;
            Host.Reset(World.PersistentDataPath, World.DataPath);
            Assert.Equal(SystemLanguage.Russian, LocalizationManager.CurrentLanguage);
            Assert.Equal(1, raised);
        }
        finally
        {
            LocalizationManager.OnLanguageChanged.RemoveListener(count);
        }
    }

    [Fact]
    public void GraphicsButtonsApplyAndStoreLevels()
    {
        World.Fresh();
        var handlerObject = new GameObject("handler");
        // The handler object stays inactive until its three entries are set. Each entry records
        // its state into its own slot of states.
        handlerObject.SetActive(false);
        var handler = handlerObject.AddComponent<QualityChangeHandler>();
        var states = new bool?[3];
        var entries = new System.Collections.Generic.List<QualityLevelChangeHandler>();
        for (int i = 0; i < states.Length; i++)
        {
            // index is copied on each loop pass so every listener writes to its own slot.
            int index = i;
            var entry = new QualityLevelChangeHandler();
            var changed = new QualityLevelEvent();
            changed.AddListener(state => states[index] = state);
            Set(entry, "onChanged", changed);
            entries.Add(entry);
        }
        Set(handler, "onQualityChanged", entries);
        handlerObject.SetActive(true);

        var levelButton = new GameObject("level 1").AddComponent<Button>();
        new GameObject("label").AddComponent<Text>().transform.SetParent(levelButton.transform);
        var level = levelButton.gameObject.AddComponent<GraphicsSwitcher>();
        // Variant 1 chooses a level. The second switcher has isQuality set and its variant left
        // unset, and it chooses quality 0.
        Set(level, "variant", 1);
        var qualityButton = new GameObject("quality 0").AddComponent<Button>();
        new GameObject("label").AddComponent<Text>().transform.SetParent(qualityButton.transform);
        var quality = qualityButton.gameObject.AddComponent<GraphicsSwitcher>();
        Set(quality, "isQuality", true);
        Host.Frame();

        levelButton.onClick.Invoke();
        qualityButton.onClick.Invoke();
        Host.Frame();

        // Level 1 is stored under EG_GraphicsQualityLevel and only entry 1 is told true. Quality
        // is 0 in both places, and the chosen level button's label turns red.
        Assert.Equal(1, PlayerPrefs.GetInt("EG_GraphicsQualityLevel"));
        Assert.Equal(new bool?[] { false, true, false }, states);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0, QualityManager.GraphicsQuality);
        Assert.Equal(Color.red, levelButton.GetComponentInChildren<Text>().color);

        // A new session applies the stored quality when its QualityManager wakes up.
        QualitySettings.SetQualityLevel(3);
        Host.Reset(World.PersistentDataPath, World.DataPath);
        new GameObject("quality").AddComponent<QualityManager>();
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void WrongQualityIndexIsRejected()
    {
        World.Fresh();
        // QualitySettings.names.Length is one past the last level, so the second assignment is
        // refused and 1 stays in both places.
        QualityManager.GraphicsQuality = 1;
        QualityManager.GraphicsQuality = QualitySettings.names.Length;

        Assert.Equal(1, QualityManager.GraphicsQuality);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }

    /// <summary>
    /// The palmtop prefab: a skills page listing the stats, the skill panel and the free points.
    /// Kept under an inactive holder, as an asset outside the scene.
    /// </summary>
    private static GameObject PalmtopPrefab()
    {
        var assets = new GameObject("assets");
        assets.SetActive(false);
        var palmtop = new GameObject("Palmtop").AddComponent<Palmtop>();
        palmtop.transform.SetParent(assets.transform, false);
        Set(palmtop, "closeButton", World.Child<Button>(palmtop, "close"));

        var page = World.Child<PalmtopPage>(palmtop, "Skills");
        var template = World.Child<StatButton>(page, "Stat");
        template.gameObject.AddComponent<Button>();
        Set(template, "text", World.Child<Text>(template, "text"));
        Set(template, "image", World.Child<Image>(template, "image"));
        // StatsPage is given the Stat object as its template, and a tab button is set to open the
        // Skills page. The Quests page is left bare here.
        Set(page.gameObject.AddComponent<StatsPage>(), "template", template.gameObject);
        Set(World.Child<OpenPageButton>(palmtop, "Skills tab"), "page", page);
        World.Child<PalmtopPage>(palmtop, "Quests");

        var panel = World.Child<StatDescriptionPanel>(palmtop, "Skill panel");
        panel.gameObject.AddComponent<CanvasGroup>();
        Set(panel, "source", panel.gameObject.AddComponent<AudioSource>());
        foreach (string text in new[] { "nameText", "description", "applyButtonText" })
        {
            Set(panel, text, World.Child<Text>(panel, text));
        }
        Set(panel, "image", World.Child<Image>(panel, "image"));
        Set(panel, "learnButton", World.Child<Button>(panel, "learn"));
        Set(panel, "closeButton", World.Child<Button>(panel, "close"));
        // The panel's texts are formats: Learn for {0} takes the learning cost.
        Set(panel, "learnText", Program.Text("Learn for {0}"));
        Set(panel, "notEnoughText", Program.Text("Not enough points"));
        Set(panel, "maxedOutText", Program.Text("Maximum level"));
        World.Child<Text>(palmtop, "Free points").gameObject.AddComponent<FreeSkillPointsText>();
        return palmtop.gameObject;
    }

    [Fact]
    public void PalmtopSkillsPageLearnsASkillAndSpendsPoints()
    {
        World.Fresh();
        PlayerSaveManager.Reload();
        var stats = World.Make<StatStateHolder>();
        var charisma = new Stat();
        Set(charisma, "key", "charisma");
        Set(charisma, "text", "Charisma {0}, next {1}");
        Set(charisma, "masterText", "Charisma master");
        // The two levels cost 2 and 3. With 4 points, learning the first level leaves 2, which is
        // below the 3 the next level needs.
        Set(charisma, "pointsForLevel", new[] { 2, 3 });
        Set(stats, "stats", new List<Stat> { charisma });
        stats.gameObject.SetActive(true);
        stats.AddStatPoints(4);
        var button = World.Make<Button>("Palmtop button");
        // PaltopButton gets the inactive prefab to open.
        Set(button.gameObject.AddComponent<PaltopButton>(), "palmtopPrefab", PalmtopPrefab());
        button.gameObject.SetActive(true);
        Host.Frame();

        button.onClick.Invoke();
        // Two frames let the palmtop appear before it is searched for.
        Host.Frames(2);
        Palmtop palmtop = Object.FindObjectOfType<Palmtop>();
        Assert.NotNull(palmtop);
        StatButton statButton = palmtop.GetComponentInChildren<StatButton>();
        // Before learning, the stat shows level 0 and the free points read 4.
        Assert.Equal("Charisma 0/2, next 2", World.Get<Text>(statButton, "text").text);
        Assert.Equal("4", palmtop.GetComponentInChildren<FreeSkillPointsText>().GetComponent<Text>().text);

        statButton.GetComponent<Button>().onClick.Invoke();
        var panel = palmtop.GetComponentInChildren<StatDescriptionPanel>();
        Assert.Equal("Learn for 2", World.Get<Text>(panel, "applyButtonText").text);
        World.Get<Button>(panel, "learnButton").onClick.Invoke();
        Host.Frame();

        Assert.Equal(1, charisma.Level);
        Assert.Equal(2, stats.StatsPoints);
        Assert.Equal("2", palmtop.GetComponentInChildren<FreeSkillPointsText>().GetComponent<Text>().text);
        Assert.Equal("Charisma 1/2, next 3", World.Get<Text>(statButton, "text").text);
        Assert.Equal("Not enough points", World.Get<Text>(panel, "applyButtonText").text);

        // A second press, with 2 points against a cost of 3, changes neither the level nor the
        // points.
        World.Get<Button>(panel, "learnButton").onClick.Invoke();
        Assert.Equal(1, charisma.Level);
        Assert.Equal(2, stats.StatsPoints);

        // Closing removes the palmtop, and the same button can open a new one.
        World.Get<Button>(palmtop, "closeButton").onClick.Invoke();
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<Palmtop>());

        button.onClick.Invoke();
        Host.Frames(2);
        Assert.NotNull(Object.FindObjectOfType<Palmtop>());
    }

    [Fact]
    public void PalmtopTabsShowOnePageAtATime()
    {
        World.Fresh();
        World.Make<StatStateHolder>().gameObject.SetActive(true);
        // The instance is made at the scene root, outside the inactive holder, so it is active.
        var palmtop = Object.Instantiate(PalmtopPrefab(), Vector3.zero, Quaternion.identity);
        Host.Frame();
        PalmtopPage[] pages = palmtop.GetComponentsInChildren<PalmtopPage>(true);
        // The Quests page is shown and Skills hidden first, so the Skills tab must swap them.
        pages[1].SetState(true);
        pages[0].SetState(false);

        palmtop.GetComponentInChildren<OpenPageButton>().GetComponent<Button>().onClick.Invoke();

        Assert.True(pages[0].gameObject.activeSelf);
        Assert.False(pages[1].gameObject.activeSelf);
    }

    [Fact]
    public void PalmtopQuestsPageListsTheStartedQuestAndShowsItsDescription()
    {
        World.Fresh();
        // A dialogue window, the rat hunt quest, its holder and a story machine with a StartQuest
        // node are set up. Thirty frames let the story start the quest before the palmtop exists.
        DialogueTests.Window();
        QuestStateMachine hunt = QuestTests.RatHunt(QuestTests.Village(), out _);
        Set(hunt, "questName", Program.Text("Rat hunt"));
        Set(hunt, "questDescription", Program.Text("Clear the cellar"));
        QuestTests.Holder();
        var story = GalteVel.StateMachine.CreateStateMachine<GalteVel.StateMachine>();
        Set(StateMachineTests.Act<StartQuest>(StateMachineTests.Node(story.GetStateMachineObject<GalteVel.ActionsLayer>())), "quest", hunt);
        QuestTests.Run(story);
        Host.Frames(30);
        World.Make<StatStateHolder>().gameObject.SetActive(true);
        Palmtop prefab = PalmtopPrefab().GetComponent<Palmtop>();
        // The second page is the Quests page. It gets a QuestsPage, a tab button, a list panel and
        // a description panel.
        PalmtopPage page = prefab.GetComponentsInChildren<PalmtopPage>(true)[1];
        page.gameObject.AddComponent<QuestsPage>();
        Set(World.Child<OpenPageButton>(prefab, "Quests tab"), "page", page);
        // The quest item template is placed under the prefab's inactive holder, so the template
        // itself never runs in the scene.
        var item = World.Child<QuestPalmtopItem>(prefab.transform.parent, "Quest item");
        item.gameObject.AddComponent<Button>();
        item.gameObject.AddComponent<LayoutElement>().preferredHeight = 40f;
        Set(item, "questName", World.Child<Text>(item, "name"));
        var log = World.Child<QuestLogPanel>(page, "Active quests");
        log.gameObject.AddComponent<RectTransform>();
        log.gameObject.AddComponent<VerticalLayoutGroup>();
        Set(log, "questItemPrefab", item.gameObject);
        Set(log, "rectToSetSize", log.transform);
        var description = World.Child<QuestDescriptionPanel>(prefab, "Quest description");
        description.gameObject.AddComponent<CanvasGroup>();
        Set(description, "questName", World.Child<Text>(description, "name"));
        Set(description, "questDescription", World.Child<Text>(description, "description"));
        var button = World.Make<Button>("Palmtop button");
        Set(button.gameObject.AddComponent<PaltopButton>(), "palmtopPrefab", prefab.gameObject);
        button.gameObject.SetActive(true);
        Host.Frame();

        button.onClick.Invoke();
        Host.Frames(2);
        Palmtop palmtop = Object.FindObjectOfType<Palmtop>();
        // Tab 1 is the Quests tab, which was added after the Skills tab.
        palmtop.GetComponentsInChildren<OpenPageButton>()[1].GetComponent<Button>().onClick.Invoke();
        Host.Frames(2);
        QuestPalmtopItem listed = palmtop.GetComponentInChildren<QuestPalmtopItem>();
        Assert.Equal("Rat hunt", World.Get<Text>(listed, "questName").text);
        listed.GetComponent<Button>().onClick.Invoke();

        QuestDescriptionPanel shown = palmtop.GetComponentInChildren<QuestDescriptionPanel>();
        Assert.True(shown.IsVisible);
        // Only the start of the description text is checked, and showing the description hides the
        // quests page.
        Assert.StartsWith("Clear the cellar", World.Get<Text>(shown, "questDescription").text);
        Assert.False(palmtop.GetComponentInChildren<QuestsPage>(true).gameObject.activeSelf);
    }

    /// <summary>
    /// The HUD with two movable buttons, the options and edit buttons that UIManager wires up.
    /// </summary>
    private static GameUI Hud(out RectTransform[] buttons)
    {
        var hud = World.Make<GameUI>();
        hud.gameObject.AddComponent<RectTransform>();
        foreach (string button in new[] { "openOptions", "closeOptions", "totalSettings", "buttonsSettings", "exitGame", "saveButtons" })
        {
            Set(hud, button, World.Child<Button>(hud, button));
        }
        // Fire and Jump are the movable buttons. Only Fire has a Button, which lets the test see
        // edit mode turning its interactable off.
        buttons = new[] { World.Child<Image>(hud, "Fire").rectTransform, World.Child<Image>(hud, "Jump").rectTransform };
        buttons[0].gameObject.AddComponent<Button>();
        Set(hud, "gameButton", buttons);
        // Empty item arrays, so options and default mode have nothing else to move.
        Set(hud, "optionsUIItems", new RectTransform[0]);
        Set(hud, "defaultUIItems", new RectTransform[0]);
        Set(hud, "editModeDescription", World.Child<Text>(hud, "description"));
        Set(hud, "optionsBacklight", World.Child<Image>(hud, "options backlight"));
        Set(hud, "settingsBacklight", World.Child<Image>(hud, "settings backlight"));
        Set(hud, "topBar", World.Child<RectTransform>(hud, "top"));
        Set(hud, "bottomBar", World.Child<RectTransform>(hud, "bottom"));

        var binoculars = World.Make<Binoculars>();
        Set(binoculars, "mask", World.Child<RectTransform>(binoculars, "mask"));
        Set(binoculars, "zoomIn", World.Child<Button>(binoculars, "in"));
        Set(binoculars, "zoomOut", World.Child<Button>(binoculars, "out"));
        var ui = World.Make<UIManager>();
        Set(ui, "gameUI", hud);
        Set(ui, "binoculars", binoculars);
        foreach (Component c in new Component[] { hud, binoculars, ui })
        {
            c.gameObject.SetActive(true);
        }
        Host.Frame();
        return hud;
    }

    [Fact]
    public void HudButtonsMovedInEditModeAreSavedAndRestored()
    {
        World.Fresh();
        PlayerSaveManager.Reload();
        RectTransform[] buttons;
        GameUI hud = Hud(out buttons);

        int opened = 0;
        // The handler counts only open events. One click on openOptions must raise one and put the
        // top bar into Options.
        Object.FindObjectOfType<UIManager>().OnOpenOptionsMenu += open => opened += open ? 1 : 0;
        hud.openOptions.onClick.Invoke();
        Assert.Equal(1, opened);
        Assert.Equal(GameUI.TopBarState.Options, hud.State);

        hud.buttonsSettings.onClick.Invoke();
        Assert.Equal(GameUI.Mode.Edit, hud.EditMode);
        Assert.False(buttons[0].GetComponent<Button>().interactable);
        // In edit mode one button is moved and the other resized, and then both are saved.
        buttons[0].localPosition = new Vector3(120, -40, 0);
        buttons[1].sizeDelta = new Vector2(80, 60);
        hud.saveButtons.onClick.Invoke();

        // After a reset and reload the HUD is built again from scratch, so the saved position and
        // size must be applied to the new buttons.
        Host.Reset(World.PersistentDataPath, World.DataPath);
        PlayerSaveManager.Reload();
        Hud(out buttons);

        Assert.Equal(new Vector3(120, -40, 0), buttons[0].localPosition);
        Assert.Equal(new Vector2(80, 60), buttons[1].sizeDelta);
    }

    /// <summary>
    /// Records every rating it is given so the tests can count and read them.
    /// </summary>
    private class Listener : MonoBehaviour, IBehaviourLevelChangeListener
    {
        public readonly List<float> ratings = new List<float>();

        public void UpdateBehaviour(float rating)
        {
            ratings.Add(rating);
        }
    }

    [Fact]
    public void BehaviourLevelCheckerRatesThePlayersDistanceForItsListeners()
    {
        World.Fresh();
        PlayerSaveManager.Reload();
        World.Make<Player>().gameObject.SetActive(true);
        var checker = new GameObject("far object");
        // The checker sits 50 units along z from the origin.
        checker.transform.position = new Vector3(0, 0, 50);
        checker.AddComponent<BehaviourLevelChecker>();
        var listener = checker.AddComponent<Listener>();

        // 30 frames of 0.05 s, 1.5 s in all, bring no rating yet. 20 more frames, reaching 2.5 s,
        // bring at least one, and the first rating for 50 units away is 2.5.
        Host.Frames(30, 0.05f);
        Assert.Empty(listener.ratings);
        Host.Frames(20, 0.05f);

        Assert.NotEmpty(listener.ratings);
        Assert.Equal(2.5f, listener.ratings[0], 3);
    }

    [Fact]
    public void TwoBehaviourLevelCheckersRateEachTheirOwnListeners()
    {
        World.Fresh();
        PlayerSaveManager.Reload();
        World.Make<Player>().gameObject.SetActive(true);
        var near = new GameObject("near object").AddComponent<Listener>();
        near.gameObject.AddComponent<BehaviourLevelChecker>();
        var far = new GameObject("far object").AddComponent<Listener>();
        far.transform.position = new Vector3(0, 0, 50);
        far.gameObject.AddComponent<BehaviourLevelChecker>();

        // Within the same 2.5 s each checker rates only the listener on its own object, and
        // exactly once: 0 for the one at the origin and 2.5 for the one 50 away.
        Host.Frames(50, 0.05f);

        Assert.Equal(0f, Assert.Single(near.ratings), 3);
        Assert.Equal(2.5f, Assert.Single(far.ratings), 3);
    }

    [Fact]
    public void LookButtonPromptsForTheObjectThePlayerLooksAt()
    {
        World.Fresh();
        PlayerSaveManager.Reload();
        World.Make<UIManager>().gameObject.SetActive(true);
        var player = World.Make<Player>();
        foreach (System.Type part in new[] { typeof(FPInputMobile), typeof(FPPlayerEventHandler), typeof(FPController), typeof(FPPlayerDamageHandler) })
        {
            player.gameObject.AddComponent(part);
        }
        World.Child<FPCamera>(player, "camera");
        Set(player, "energyHandler", new EnergyHandler());
        Set(player, "weightHandler", new WeightHandler());
        Set(player, "weaponHolder", World.Child<PlayerWeapon>(player, "weapons"));
        // An itemMask of ~0 includes every layer.
        Set(player, "itemMask", (LayerMask)~0);
        player.gameObject.SetActive(true);

        var save = World.Make<SaveButton>("Save point");
        // The save point sits 1.5 units ahead on z. Moving it to 5 later must hide the prompt.
        save.transform.position = new Vector3(0, 0, 1.5f);
        var body = save.gameObject.AddComponent<BoxCollider>();
        Set(save, "m_name", Program.Text("Save the game"));
        save.gameObject.SetActive(true);

        var look = World.Make<Button>("Look button");
        World.Child<Text>(look, "text");
        var additional = World.Child<Text>(look, "additional");
        Set(look.gameObject.AddComponent<LookButton>(), "additionalText", additional);
        look.gameObject.SetActive(true);
        Host.Frame();
        // No prompt is shown before anything enters view.
        Assert.False(look.GetComponentInChildren<Text>().enabled);

        // The save point's collider is reported as entering the player's view field. The prompt
        // then shows the save point's name and the button becomes interactable.
        EventManager.Instance.OnViewFieldEnter(player.GetComponent<Collider>(), body);
        Host.Frame();

        Text prompt = look.GetComponentInChildren<Text>();
        Assert.True(prompt.enabled);
        Assert.Equal("Save the game", prompt.text);
        Assert.True(look.interactable);

        save.transform.position = new Vector3(0, 0, 5);
        Host.Frame();
        Assert.False(prompt.enabled);
        Assert.False(look.interactable);
    }

    [Fact]
    public void FastTravelButtonsListOpenedLocationsAndSendTheMapCharacterThere()
    {
        World.Fresh();
        PlayerSaveManager.Reload();
        // An item database file is written for the map scene's ItemDatabase.
        ItemDatabaseFile.Make(World.DataPath);
        GameObject character = null;
        GlobalMapEntryPoint entry = null;
        RectTransform content = null;
        // This callback builds the Global map scene every time it loads. A second load makes a
        // fresh panel and content, and content then refers to the new one.
        Host.RegisterScene("Global map", () =>
        {
            World.Make<ItemDatabase>().gameObject.SetActive(true);
            character = new GameObject("Map character");
            character.SetActive(false);
            character.AddComponent<UnityEngine.AI.NavMeshAgent>();
            character.AddComponent<Animator>();
            character.AddComponent<GlobalMapCharacter>();
            character.SetActive(true);

            var village = World.Make<Teleport>("Village gate");
            Set(village, "transfer", new Transfer(new SceneReference("Assets/Scenes/Village.unity"), "gate"));
            Set(village, "image", new Texture2D(2, 2));
            entry = village.gameObject.AddComponent<GlobalMapEntryPoint>();
            Set(entry, "pointName", Program.Text("Village"));
            Transform destination = new GameObject("destination").transform;
            destination.SetParent(village.transform, false);
            // The entry's destination point is at 30, 0, 40. Clicking its button should send the
            // map character there.
            destination.position = new Vector3(30, 0, 40);
            Set(entry, "destianationPoint", destination);
            village.gameObject.SetActive(true);

            var assets = new GameObject("assets");
            assets.SetActive(false);
            var buttonPrefab = new GameObject("Location button").AddComponent<Button>();
            buttonPrefab.transform.SetParent(assets.transform, false);
            // The location button template is kept under an inactive holder.
            Set(buttonPrefab.gameObject.AddComponent<FastLocationButton>(), "image", World.Child<RawImage>(buttonPrefab, "image"));
            World.Child<Text>(buttonPrefab, "label").gameObject.AddComponent<TextLocalizator>();
            var panel = World.Make<FastLocationButtonsPanel>();
            panel.gameObject.AddComponent<CanvasGroup>();
            content = World.Child<RectTransform>(panel, "content");
            content.gameObject.AddComponent<VerticalLayoutGroup>();
            Set(panel, "contentPanel", content);
            Set(panel, "buttonPrefab", buttonPrefab.gameObject);
            // Each listed button is 80 high, so a single location makes the content 80 tall.
            Set(panel, "buttonHeight", 80f);
            panel.gameObject.SetActive(true);
        });
        Program.Persistent();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Global map");
        Host.Frames(3);

        // Opening the village location adds its button to the list.
        entry.OpenLocation();
        Host.Frame();

        Button[] listed = content.GetComponentsInChildren<Button>();
        Assert.Single(listed);
        Assert.Equal("Village", listed[0].GetComponentInChildren<Text>().text);
        Assert.Equal(80f, content.sizeDelta.y);
        // Clicking the button sets the map character's NavMeshAgent destination to the entry's
        // point.
        listed[0].onClick.Invoke();
        Assert.Equal(new Vector3(30, 0, 40), character.GetComponent<UnityEngine.AI.NavMeshAgent>().destination);

        // The map, on its next visit: the new panel alone lists the saved location.
        EventManager.Instance.SaveGame();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Global map");
        Host.Frames(3);

        // The button count is taken on the new content, and no logged line may start with Error or
        // Exception.
        Assert.Single(content.GetComponentsInChildren<Button>());
        Assert.DoesNotContain(Debug.Logged, x => x.StartsWith("Error") || x.StartsWith("Exception"));
    }
}
