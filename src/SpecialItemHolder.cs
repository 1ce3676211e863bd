using UnityEngine;

/// <summary>
/// A special item in use: the icon it was taken from (ItemTemplate) and the object made from its
/// model (CurrentItem), handed to the item's feature scripts.
/// </summary>
public class SpecialItemHolder
{
    public IconItem ItemTemplate { get; private set; }
    public GameObject CurrentItem { get; private set; }

    public SpecialItemHolder(IconItem itemTemplate, GameObject currentItem)
    {
        ItemTemplate = itemTemplate;
        CurrentItem = currentItem;
    }
}
