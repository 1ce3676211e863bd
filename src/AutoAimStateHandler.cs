/*
 * Keeps the aim state on for exactly the time the animator spends in this state: on when entering
 * and off when exiting.
 */
using UnityEngine;

[SharedBetweenAnimators] public class AutoAimStateHandler : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventManager.Instance.ChangeAimState(true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventManager.Instance.ChangeAimState(false);
    }
}
