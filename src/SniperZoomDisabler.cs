/*
 * Suspends the player's zoom for the length of an animator state and restores it afterwards,
 * switching sniper zoom with it. Because the class is not shared between animators, each animator
 * keeps its own wasActive.
 */
using UnityEngine;

public class SniperZoomDisabler : StateMachineBehaviour
{
    bool wasActive;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        wasActive = Singleton<Player>.Instance.FPPlayer.Zoom.Active;
        if(wasActive)
        {
            Singleton<Player>.Instance.FPPlayer.Zoom.Stop(0);
            EventManager.Instance.SniperZoom(false);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(wasActive)
        {
            // Sniper zoom is signalled again only if the zoom actually restarts.
            if(Singleton<Player>.Instance.FPPlayer.Zoom.TryStart(true))
            {
                EventManager.Instance.SniperZoom(true);
            }
        }
    }
}
