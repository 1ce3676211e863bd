/*
 * Forwards entry and exit of the animator's fire state to EventManager. The exit event is what
 * triggers an auto-reload or stops firing in AutomaticWeapon.
 */
using UnityEngine;
using TacticalAI;

[SharedBetweenAnimators]
public class FireStateHandler : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventManager.Instance.EnterFireState(stateInfo);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventManager.Instance.ExitFireState();
    }
}
