/*
 * Plays a footstep sound when an animation event calls OnPlayFootstep, with a random pitch and a
 * volume scaled by the animator's movement speed parameter.
 */
using UnityEngine;

public class GlobalMapCharacterFootstepPlayer : MonoBehaviour
{
    private AudioSource footstepSource;
    private Animator animator;

    private static readonly int MovementSpeedHash = Animator.StringToHash("Movement speed");

	[SerializeField]
	private float minPitch = 0.2f;
	[SerializeField]
	private float maxPitch = 0.8f;
	[SerializeField]
	private float minVolume = 0.2f;
	[SerializeField]
	private float maxVolume = 0.6f;

    private void Start()
    {
        footstepSource = GetComponentInChildren<AudioSource>();
        animator = GetComponent<Animator>();
    }

    public void OnPlayFootstep(AnimationEvent info)
    {
        if (footstepSource)
        {
            footstepSource.pitch = Random.Range(minPitch, maxPitch);
            // With a movement speed of 1 and a random factor of 0.4, the volume is 0.4; a movement
            // speed of 0 gives silence.
            footstepSource.volume = animator.GetFloat(MovementSpeedHash) * Random.Range(minVolume, maxVolume);
            footstepSource.Play();
        }
    }
}
