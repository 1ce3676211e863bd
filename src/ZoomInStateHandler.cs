/*
 * Raises the zoom-enter event as the zoom-in animation starts, and turns sniper zoom on only once
 * that animation finishes.
 */
using UnityEngine;

[SharedBetweenAnimators]
public class ZoomInStateHandler : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //active sniper mode
        EventManager.Instance.EnterZoomState();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventManager.Instance.SniperZoom(true);
    }
}
