/*
 * Removes a referenced item from the player's inventory when the owning state is entered. A
 * stackable item has its first matching stack reduced by count, or emptied when count is unset.
 * Non-stackable items are removed one matching entry at a time, up to count, or one entry when
 * count is unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalteVel;

[MenuLocation("Player/Inventory/Remove item")]
public class RemoveItemFromInventory : GalteVel.Action, IOnEnterHandler
{
    [SerializeField]
    private ItemReference item;

    [SerializeField]
    private IntegerVariable count;

    public void OnEnter(Transition transition)
    {
        var prefabName = item.PrefabName;
        if (string.IsNullOrEmpty(prefabName))
        {
            Debug.LogError("No prefab name was set");
            return;
        }

        var foundItem = Inventory.Instance.Items.Find(x => x.PickUpPath == prefabName);
        if (foundItem == null)
        {
            return;
        }

        if (foundItem.IsStackable)
        {
            // Example: a stack of 5 with count 3 leaves 2; with count 7 the stack goes to 0 and is
            // removed.
            int itemsToRemove = count != null ? count.IntegerValue : foundItem.Count;
            int initialItemsCount = foundItem.Count;
            foundItem.Count -= Mathf.Min(initialItemsCount, itemsToRemove);

            // Also true when count is unset, because the whole stack was requested.
            if (initialItemsCount <= itemsToRemove)
                Inventory.Instance.RemoveItemFromInventory(foundItem);
            Inventory.Instance.RemoveAllEmptyIcons();
        }
        else
        {
            RemoveNonStackableItems();
        }
    }

    private void RemoveNonStackableItems()
    {
        var prefabName = item.PrefabName;

        var list = Inventory.Instance.Items;
        // A negative count is clamped to 0, which removes nothing.
        var count_ = count == null ? 1 : Mathf.Max(0, count.IntegerValue);
        for(int i = 0; i < count_; i++)
        {
            // Looks up the first match again on each pass and stops early once none is left.
            var invItem = list.Find(x => x.PickUpPath == prefabName);
            if (invItem == null) break;
            Inventory.Instance.Remove(invItem);
        }
    }
}
