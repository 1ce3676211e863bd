/*
 * Forwards reload-state entry and exit to EventManager. Entry clears a firearm's misfire flag, and
 * exit refills an automatic weapon's ammo.
 */
using UnityEngine;

[SharedBetweenAnimators]
public class ReloadStateHandler : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventManager.Instance.EnterReloadState(stateInfo);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventManager.Instance.ExitReloadState();
    }
}
