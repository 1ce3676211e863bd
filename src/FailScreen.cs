/*
 * Shows its CanvasGroup only while the game is failed but the player is still alive.
 */
using UnityEngine;

public class FailScreen : MonoBehaviour
{
	private CanvasGroup group;

	private void Start()
	{
		group = GetComponent<CanvasGroup>();
	}

	private void Update()
	{
		group.alpha = (Player.Instance.IsGameFailed && Player.Instance.DamageHandler.IsAlive) ? 1 : 0;
	}
}
