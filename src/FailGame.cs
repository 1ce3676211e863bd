/*
 * Calls Player.Instance.FailGame when the transition enters this action.
 */
using GalteVel;

[MenuLocation("Gameplay/Fail game")]
public class FailGame : Action, IOnEnterHandler
{
    public void OnEnter(Transition transition)
    {
        Player.Instance.FailGame();
    }
}
