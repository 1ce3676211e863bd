/*
 * Animator state behaviour that calls OnReload(count) on the animator's IReloadBulletsListener
 * once per loop of a looping state, or once in a non-looping one, after normalizedDelay of the
 * loop has passed.
 */
using System;
using UnityEngine;

public class ReloadBullets : StateMachineBehaviour
{
	[SerializeField, Range(0f, 1.0f)] private float normalizedDelay;
	[SerializeField] private int count = 1;
	private int lastPlayed = -1;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Resetting here lets a re-entered state reload again.
		lastPlayed = -1;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		var played = (int)stateInfo.normalizedTime;
		if (played == lastPlayed)
		{
			return;
		}

		if (!stateInfo.loop && (lastPlayed != -1))
		{
			return;
		}

		if (stateInfo.normalizedTime - played < normalizedDelay)
		{
			return;
		}

		lastPlayed = played;
		var reload = animator.GetComponent<IReloadBulletsListener>();
		if (reload != null)
		{
			reload.OnReload(count);
		}
	}
}
