/*
 * Disables, through PlayerQuestsHolder, the tick layer of the owning quest machine that contains
 * this action's parent node; with no holder present it does nothing.
 */
using QuestSystem;
using GalteVel;

[MenuLocation("Quest system/Disable tick layer")]
public class DisableTickLayer : Action, IOnEnterHandler
{
    static PlayerQuestsHolder questsHolder;
    /// <summary>
    /// Read on every access, so it follows the current PlayerQuestsHolder.Instance.
    /// </summary>
    private static PlayerQuestsHolder QuestsHolder => PlayerQuestsHolder.Instance;

    public void OnEnter(Transition transition)
    {
        if (QuestsHolder == null)
        {
            return;
        }

        var node = ParentNode;

        QuestsHolder.DisableTickLayer(Owner.Find<TickLayer>(x => x.ContainsNode(node)));
    }
}
