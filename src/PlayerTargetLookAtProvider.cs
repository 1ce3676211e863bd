/*
 * Points the RotateToAimGunScript's LookTarget at the player's first-person camera once, at Start.
 */
using TacticalAI;
using UnityEngine;

public class PlayerTargetLookAtProvider : MonoBehaviour
{
	RotateToAimGunScript behaviour;

	private void Start()
	{
		behaviour = GetComponent<RotateToAimGunScript>();
		if (behaviour)
		{
			behaviour.LookTarget = Singleton<Player>.Instance.FPCamera.transform;
		}
	}
}
