using UnityEngine;

/// <summary>
/// An attachment model on a weapon, shown only while the weapon's item has the referenced
/// attachment attached.
/// </summary>
public class WeaponAttachment : MonoBehaviour
{
    [SerializeField]
    private ItemReference reference;

    public BaseItem Item => reference.Item;

    public void UpdateState()
    {
        var weapon = GetComponentInParent<Weapon>(true);
        if (weapon == null || weapon.WeaponItem == null)
            return;
        var item = Item;
        gameObject.SetActive(item != null && weapon.WeaponItem.Attachments.AttachedItems.Find(
            x => x.PickupPathHash == item.PickupPathHash && x.PickUpPath == item.PickUpPath) != null);
    }
}
