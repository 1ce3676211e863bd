/*
 * One row of the WeaponSelector list. Init fills it for a weapon: ammo text, the sprite of the
 * matching inventory icon, and a mark when it is the weapon in use. The image is tinted black if
 * the weapon is hidden and white if not. Pressing the row equips that icon and asks the selector
 * to close the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WeaponSelectorPanel : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private Image image;
    [SerializeField] private Text text;
    [SerializeField] private GameObject mark;

    private WeaponSelector selector;

    private IconItem itemIcon;

    public void Init(WeaponItem weapon, WeaponSelector parentSelector)
    {
        selector = parentSelector;
        // Loaded ammo over AmmoCount: for example, 3 and 12 give "3/12".
        text.text = weapon.Ammo.Count + "/" + weapon.AmmoCount;
        List<IconItem> iconItems = Inventory.Instance.GetIcons(false);
        itemIcon = null;
        for (int i = 0, j = iconItems.Count; i < j; i++)
        {
            IconItem icon = iconItems[i];
            if (icon != null && icon.Item == weapon)
            {
                itemIcon = icon;
                break;
            }
        }

        // If the weapon is in no slot, the color stays as the template had it.
        for(int i = 0; i < Singleton<Player>.Instance.MaxWeaponCount; i++)
        {
            WeaponItem item = Singleton<Player>.Instance.GetWeaponItem(i);
            if(item != null)
            {
                if (item == weapon)
                {
                    image.color = (Singleton<Player>.Instance.GetWeapon(i)).InHideState ? Color.black : Color.white;
                }
            }
        }

        image.sprite = itemIcon.Image.sprite;
        mark.SetActive(Singleton<Player>.Instance.UsedWeapon != null && Singleton<Player>.Instance.UsedWeapon.WeaponItem == weapon);
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        selector.SetWeapon(itemIcon);
        selector.SetState(false);
    }
}
