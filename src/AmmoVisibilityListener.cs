/*
 * Shows or hides the assigned ammo shell object; does nothing when none is assigned.
 */
using UnityEngine;

public class AmmoVisibilityListener : MonoBehaviour
{
	[SerializeField] private GameObject ammoShell;

	public void ShowAmmo()
	{
		if (ammoShell)
		{
			ammoShell.SetActive(true);
		}
	}

	public void HideAmmo()
	{
		if (ammoShell)
		{
			ammoShell.SetActive(false);
		}
	}
}
