using System.Collections.Generic;

/// <summary>
/// The attachments (scopes, silencers...) fixed on an item, kept in its Properties under
/// BaseItem.AttachmentsKey. An attachment of a kind is fixed at most once.
/// </summary>
public class AttachmentsState
{
    public List<BaseItem> AttachedItems { get; set; } = new List<BaseItem>();

    public bool CanBeAttached(BaseItem item)
    {
        return AttachedItems.Find(x => x.PickupPathHash == item.PickupPathHash && x.PickUpPath == item.PickUpPath) == null;
    }

    public void Attach(BaseItem item)
    {
        if (CanBeAttached(item))
        {
            AttachedItems.Add(item);
        }
    }

    public void Detach(BaseItem item)
    {
        AttachedItems.Remove(item);
    }
}
