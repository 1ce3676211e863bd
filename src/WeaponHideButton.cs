/*
 * On press, toggles whether the player's current weapon is hidden and asks the parent
 * WeaponSelector to close its list.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WeaponHideButton : MonoBehaviour, IPointerDownHandler
{
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        (Singleton<Player>.Instance).SwitchWeaponHideState();
        GetComponentInParent<WeaponSelector>().SetState(false);
    }
}
