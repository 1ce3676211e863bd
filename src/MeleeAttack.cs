/*
 * Calls Attack(attackName) on the animator object's IMeleeAttackListener once per animation cycle.
 * The integer part of normalizedTime counts cycles, so a looping state seen at 0.3 and then 1.2
 * attacks twice. A non-looping state attacks only on its first update.
 */
using UnityEngine;

public class MeleeAttack : StateMachineBehaviour
{
    [SerializeField] string attackName;

    int lastPlayed = -1;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        lastPlayed = -1;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int quantize = (int)stateInfo.normalizedTime;
        
        if(quantize == lastPlayed)
        {
            return;
        }
        
        if(!stateInfo.loop && lastPlayed != -1)
        {
            return;
        }
        
        lastPlayed = quantize;

        IMeleeAttackListener controller = animator.GetComponent<IMeleeAttackListener>();
        if (controller != null)
        {
            controller.Attack(attackName);
        }
    }
}
