using Newtonsoft.Json;
using System;

/// <summary>
/// Stackable item that you or creature can use
/// </summary>
public abstract class UsedItem : StackableItem
{
    public int currentSlot;

    /// <summary>
    /// Kept out of JSON so the handler is not serialized with the item.
    /// </summary>
    [JsonIgnore]
    public Action OnUseItem;

    public UsedItem() { }

    /// <summary>
    /// Slot defaults to -1, which the subclasses also pass when no slot is given.
    /// </summary>
    public UsedItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, WearTypes wearType, WearState wearState, int slot = -1)
        : base(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, wearType, wearState)
    {
        this.currentSlot = slot;
    }

    /// <summary>
    /// Use item (-1 item from count)
    /// </summary>
    public void UseItem()
    {
        // Decrements before notifying, so OnUseItem handlers already see the reduced count.
        // Nothing here stops the count going below zero.
        Count--;

        if (OnUseItem != null)
        {
            OnUseItem();
        }
    }
}
