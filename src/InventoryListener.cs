/*
 * Turns inventory changes into global state-machine events named after the item's prefab. Adding
 * raises "Added_" plus PrefabName, and both dropping and removing raise "Removed_" plus
 * PrefabName. For example, an item whose PrefabName is "Key" gives "Added_Key".
 */
using GalteVel;
using UnityEngine;

public class InventoryListener : MonoBehaviour
{
    private void OnEnable()
    {
        // The inventory events are static, so each handler added here is removed again in
        // OnDisable; otherwise a disabled or destroyed listener would still receive callbacks.
        Inventory.OnAddItem += OnAddItem;
        Inventory.OnDropItem += OnRemoveItem;
        Inventory.OnRemoveItem += OnRemoveItem;
    }

    private void OnDisable()
    {
        Inventory.OnAddItem -= OnAddItem;
        Inventory.OnDropItem -= OnRemoveItem;
        Inventory.OnRemoveItem -= OnRemoveItem;
    }

    private void OnAddItem(BaseItem item)
    {
        StateMachine.InvokeEventGlobal("Added_" + item.PrefabName, null);
    }

    private void OnRemoveItem(BaseItem item)
    {
        StateMachine.InvokeEventGlobal("Removed_" + item.PrefabName, null);
    }
}
