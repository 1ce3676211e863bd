/*
 * Shows the localized text of a dialogue statement on the image displayer when the owning state is
 * entered.
 */
using GalteVel;
using GalteVelDialogueSystem;

[MenuLocation("Displayer/Set text")]
public class SetText : Action, IOnEnterHandler
{
    [UnityEngine.SerializeField]
    private DialogueTextStatement statement;

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        ImagesDisplayer.Displayer.SetText(statement.Localized);
    }
}
