/*
 * Entering the animator state sets the aim state to the configured flag, which defaults to true.
 */
using UnityEngine;

[SharedBetweenAnimators] public class AutoAimStateChanger : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventManager.Instance.ChangeAimState(state);
    }

    [SerializeField] bool state = true;
}
