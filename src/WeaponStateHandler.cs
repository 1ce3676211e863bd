/*
 * Shows the held weapon only while the gun isn't idle. Start finds the child GunBehaviour and the
 * GunScript above it, then applies the raw check. Later calls use the raw or plain idle flag
 * depending on whether raw is nonzero, and they do nothing once the AI is dead.
 */
using TacticalAI;
using UnityEngine;

public class WeaponStateHandler : MonoBehaviour
{
	GameObject weapon;

	GunScript gunScript;

	public bool HasWeapon
	{
		get
		{
			if (weapon == null)
				return false;
			else
				return weapon.activeInHierarchy;
		}
	}

	private void Start()
	{
		var gun = GetComponentInChildren<GunBehaviour>();
		if (gun == null)
			return;
		weapon = gun.gameObject;
		gunScript = GetComponentInParent<GunScript>();
		UpdateWeaponState(1);
	}

	public void UpdateWeaponState(int raw)
	{
		if (gunScript == null || (gunScript.myAIBaseScript.healthScript != null && gunScript.myAIBaseScript.healthScript.IsDead))
			return;
		if (weapon && gunScript)
			weapon.SetActive(!(raw != 0 ? gunScript.IsRawIdle : gunScript.IsIdle));
	}
}
