/*
 * Turns sniper zoom off as the zoom-out animation starts, and raises the zoom-exit event, which
 * clears firearms' zoomed flag, only when the animation finishes.
 */
using UnityEngine;

[SharedBetweenAnimators]
public class ZoomOutStateHandler : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //unactive sniper mode
        EventManager.Instance.SniperZoom(false);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventManager.Instance.ExitZoomState();
    }
}
