using GalteVel;
using GalteVelDialogueSystem;
using UnityEngine;
using Xunit;

public class DialogueTests
{
    // ---- rules ----

    [Fact]
    public void StatementsFollowTheLanguagesOfTheirGroup()
    {
        World.Fresh();
        var blueprint = StateMachine.CreateStateMachine<StateMachine>();
        var texts = blueprint.VariablesGroup.CreateSubObject<DialogueStatementsGroup>();
        DialogueTextStatement hello = texts.CreateSubObject<DialogueTextStatement>();
        hello.SetLocalization("Hello", SystemLanguage.English);
        hello.SetLocalization("Privet", SystemLanguage.Russian);

        texts.RemoveLanguage(SystemLanguage.Russian);
        texts.AddLanguage(SystemLanguage.German);
        Localization.LocalizationManager.CurrentLanguage = SystemLanguage.Russian;

        Assert.Equal("Hello", hello.Localized);
        Localization.LocalizationManager.CurrentLanguage = SystemLanguage.German;
        Assert.Equal(string.Empty, hello.Localized);
    }
}
