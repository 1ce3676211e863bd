/*
 * Adds the value of an integer variable to the player's stat points through StatStateHolder on
 * entry; an unset variable only logs an error.
 */
using GalteVel;

[MenuLocation("Player/Skills/Skill point")]
public class AddSkillPoint : Action, IOnEnterHandler
{
    [UnityEngine.SerializeField] IntegerVariable count;

    public void OnEnter(Transition transition)
    {
        if (count == null)
        {
            UnityEngine.Debug.LogError("You should set count varialble!", this);
            return;
        }

        StatStateHolder.Instance.AddStatPoints(count.IntegerValue);
    }
}
