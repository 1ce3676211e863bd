/*
 * Removes inventory items, going through the candidate list in order, until an integer database
 * variable plus the number removed reaches targetCount. The variable is raised by the total
 * removed, so later runs work toward the same target. The amount still missing is kept in a field,
 * and RemoveItem reads it to cap each stack it takes from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalteVel;

[MenuLocation("Player/Inventory/Remove any item")]
public class RemoveAnyItemFromInventory : GalteVel.Action, IOnEnterHandler
{
    [SerializeField]
    private List<ItemReference> itemsToRemove;

    [SerializeField]
    private int targetCount = 1;

    [ReferenceType(typeof(IntegerDatabaseVariable))]
    [SerializeField]
    private DatabaseVaribleReference variableToAdd;

    private int itemsCountToRemove;

    public void OnEnter(Transition transition)
    {
        if(!variableToAdd.IsSet)
        {
            Debug.LogError("Variable should be set!", this);
            return;
        }

        int removeCount = 0;
        // Example: a target of 5 with a variable of 2 leaves 3 to remove; a variable already at 5
        // or more gives 0, and the loop removes nothing.
        itemsCountToRemove = Mathf.Max(0, targetCount - (variableToAdd.Variable as IntegerDatabaseVariable).Value);

        foreach (var item in itemsToRemove)
        {
            if (itemsCountToRemove <= 0) break;
            removeCount += RemoveItem(item);

            // Recomputed after each candidate because the variable is only updated after the loop.
            // Example: target 5, variable 2, first candidate removes 2, so 1 is still needed.
            itemsCountToRemove = targetCount - (variableToAdd.Variable as IntegerDatabaseVariable).Value - removeCount;
        }

        (variableToAdd.Variable as IntegerDatabaseVariable).Value += removeCount;

        Inventory.Instance.RemoveAllEmptyIcons();
    }

    private int RemoveItem(ItemReference item)
    {
        // Only the first inventory entry with this path is used for each candidate.
        var foundItem = Inventory.Instance.Items.Find(x => x.PickUpPath == item.PrefabName);
        if (foundItem == null)
        {
            return 0;
        }
        if (foundItem.IsStackable)
        {
            // Example: a stack of 4 with 3 needed drops to 1 and returns 3; a stack of 2 drops to
            // 0, is removed from the inventory, and returns 2.
            int delta_count = foundItem.Count;
            foundItem.Count = Mathf.Max(0, foundItem.Count - itemsCountToRemove);

            if (foundItem.Count == 0) Inventory.Instance.RemoveItemFromInventory(foundItem);
            return delta_count - foundItem.Count;
        }
        // A non-stackable entry is removed and counts as 1, however many are still needed.
        Inventory.Instance.RemoveItemFromInventory(foundItem);
        return 1;
    }
}
