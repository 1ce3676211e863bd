/*
 * Animator state behaviour that plays the sound with this id through the animator's IIDSoundPlayer
 * once per loop, after normalizedDelay of that loop, or only once in a non-looping state.
 */
using UnityEngine;

public class AnimatorIDSoundPlayer : StateMachineBehaviour
{
	[SerializeField, Range(0f, 1.0f)] private float normalizedDelay = 0.1f;
	[SerializeField, Range(0f, 1f)] private float volume = 1f;
	[SerializeField] private string id;
	[SerializeField] private float delay;

	private int lastPlayed = -1;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		lastPlayed = -1;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The integer part of normalizedTime counts finished loops; e.g. with normalizedDelay 0.1,
		// 2.05 waits, and 2.12 plays and records 2.
		var played = (int)stateInfo.normalizedTime;
		if (played == lastPlayed)
		{
			return;
		}

		if (stateInfo.normalizedTime - played < normalizedDelay)
		{
			return;
		}

		if (!stateInfo.loop && (lastPlayed != -1))
		{
			return;
		}

		lastPlayed = played;
		var player = animator.GetComponent<IIDSoundPlayer>();
		if (player == null)
		{
			return;
		}

		// Volume is zero while the AudioManager reports mute.
		player.PlaySound(id, delay, Singleton<AudioManager>.Instance.MuteOn ? 0 : volume);
	}
}
