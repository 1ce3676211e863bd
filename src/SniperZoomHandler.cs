/*
 * Switches sniper zoom on once, delay seconds after entering the animator state, and switches it
 * off on exit.
 */
using UnityEngine;

public class SniperZoomHandler : StateMachineBehaviour
{
    [SerializeField] float delay;
    float timeToEnterState;
    bool isInZoom = false;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        timeToEnterState = Time.time + delay;
        isInZoom = false;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        isInZoom = false;
        EventManager.Instance.SniperZoom(false);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // If the state is left before the delay elapses, only the off signal is ever sent.
        if(isInZoom || Time.time < timeToEnterState)
        {
            return;
        }
        EventManager.Instance.SniperZoom(true);
        isInZoom = true;
    }
}
