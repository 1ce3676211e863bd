/*
 * Plays a clip through the animator object's ISoundPlayer once per animation cycle, at the point
 * within the cycle set by normalizedDelay. Non-looping states play it once, and forceSingleTime
 * limits looping states to their first cycle.
 */
using UnityEngine;

public class PlayWeaponSound : StateMachineBehaviour
{
    [SerializeField]  AudioClip soundToPlay;
    [SerializeField]
    float delay;
    [Range(0f,1f), SerializeField]
    float normalizedDelay;
    [SerializeField] float volume = 1f;
    [SerializeField]  bool forceSingleTime;

    int lastPlayed = -1;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        lastPlayed = -1;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int quantize = (int)stateInfo.normalizedTime;

        if(quantize >= 1 && forceSingleTime)
        {
            return;
        }
        
        if(quantize == lastPlayed)
        {
            return;
        }

        // With a normalizedDelay of 0.25, a cycle at 1.1 waits and plays once it reaches 1.25.
        if(stateInfo.normalizedTime - quantize < normalizedDelay) 
        {
            return;
        }
        
        if(!stateInfo.loop && lastPlayed != -1)
        {
            return;
        }
        
        lastPlayed = quantize;

        ISoundPlayer controller = animator.GetComponent<ISoundPlayer>();
        if (controller == null)
        {
            return;
        }

        // delay is passed on to the player and is separate from normalizedDelay.
        controller.PlaySound(soundToPlay, delay, volume); 
    }

    
}
