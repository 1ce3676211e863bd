using Localization;
using QualityManagment;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The UI jobs: language switching, graphics quality, and their rules.
/// </summary>
public class UITests
{
    private static void Set(object target, string field, object value) => World.Set(target, field, value);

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
        Assert.Equal("Buy", label.GetComponent<Text>().text);

        button.onClick.Invoke();
        Host.Frame();

        Assert.Equal(SystemLanguage.Russian, LocalizationManager.CurrentLanguage);
        Assert.Equal("Купить", label.GetComponent<Text>().text);
        Assert.Equal("Купить", copy.GetComponent<Text>().text);
        Assert.Equal("Пистолет", LocalizationManager.GetLocalized("Pistol"));
    }

    [Fact]
    public void MissingTextFallsBackToDefaultLanguageThenToKey()
    {
        World.Fresh();
        Resources.Register(LocalizationManager.TextsPath, new TextAsset("Key\tEnglish\tRussian\nonlyEnglish\tHello\t\n"));
        LocalizationManager.CurrentLanguage = SystemLanguage.Russian;

        Assert.Equal("Hello", LocalizationManager.GetLocalized("onlyEnglish"));
        Assert.Equal("unknownKey", LocalizationManager.GetLocalized("unknownKey"));
        Assert.Null(LocalizationManager.GetLocalized("unknownKey", SystemLanguage.Unknown, false));
        var bundle = new LocalizedStringBundle(new[] { new LocalizedString("Sell", SystemLanguage.English) });
        Assert.Equal("Sell", (string)bundle);
        Assert.Equal(string.Empty, (string)new LocalizedStringBundle());
    }

    [Fact]
    public void LanguageIsKeptAndChangeIsOnlyRaisedOnRealChange()
    {
        World.Fresh();
        int raised = 0;
        UnityEngine.Events.UnityAction count = () => raised++;
        LocalizationManager.OnLanguageChanged.AddListener(count);
        try
        {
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
        handlerObject.SetActive(false);
        var handler = handlerObject.AddComponent<QualityChangeHandler>();
        var states = new bool?[3];
        var entries = new System.Collections.Generic.List<QualityLevelChangeHandler>();
        for (int i = 0; i < states.Length; i++)
        {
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
        Set(level, "variant", 1);
        var qualityButton = new GameObject("quality 0").AddComponent<Button>();
        new GameObject("label").AddComponent<Text>().transform.SetParent(qualityButton.transform);
        var quality = qualityButton.gameObject.AddComponent<GraphicsSwitcher>();
        Set(quality, "isQuality", true);
        Host.Frame();

        levelButton.onClick.Invoke();
        qualityButton.onClick.Invoke();
        Host.Frame();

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
        QualityManager.GraphicsQuality = 1;
        QualityManager.GraphicsQuality = QualitySettings.names.Length;

        Assert.Equal(1, QualityManager.GraphicsQuality);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }
}
