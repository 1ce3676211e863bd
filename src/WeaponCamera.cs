using UnityEngine;

/// <summary>
/// The camera that draws the weapon in hand over the world; a sniper scope turns it off.
/// </summary>
public class WeaponCamera : Singleton<WeaponCamera>
{
    public void SetWeaponRenderingState(bool state)
    {
        Camera weaponCamera = GetComponent<Camera>();
        if (weaponCamera != null)
        {
            weaponCamera.enabled = state;
        }
    }
}
