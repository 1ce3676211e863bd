/*
 * Raises EventManager's put-away exit event when the animator leaves this state.
 */
using UnityEngine;

[SharedBetweenAnimators]
public class PutAwayStateHandler : StateMachineBehaviour {
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        EventManager.Instance.ExitPutAwayState();
    }
}
