/*
 * Keeps an attachment model active only when the item of its parent PickUpItem has a matching
 * attachment; with no parent pickup it stays active.
 */
using UnityEngine;

public class PickupAttachment : MonoBehaviour
{
    [SerializeField]
    private ItemReference reference;

    public bool ShouldBeActive
    {
        get
        {
            var pickup = GetComponentInParent<PickUpItem>();
            if (pickup == null)
                return true;
            return ShouldBeActiveOnItem(pickup.Item);
        }
    }

    public bool ShouldBeActiveOnItem(BaseItem item)
    {
        // An entry matches only if both hash and path are equal; Find returns null when nothing
        // matches.
        return item.Attachments.AttachedItems.Find(
            x => x.PickupPathHash == reference.Item.PickupPathHash && x.PickUpPath == reference.Item.PickUpPath) != null;
    }

    private void Start()
    {
        gameObject.SetActive(ShouldBeActive);
    }

}
