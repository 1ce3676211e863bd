/*
 * Replaces the player's inventory with a configured list. Everything is unequipped and every item
 * not bought with real money is removed. Empty icons are then cleared, and a copy of each
 * configured item is added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Player/Inventory/Replace inventory")]
    public class ReplaceInventory : Action, IOnEnterHandler
    {
        [System.Serializable]
        public class ItemToBeAdd
        {
            public ItemReference reference;
            public int count;
        }

        [SerializeField, HideName]
        List<ItemToBeAdd> items;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            foreach (var icon in Inventory.Instance.GetIcons())
            {
                ItemActions.EqupmentTakeOff(icon);
            }

            // Iterating a copy lets Remove change the inventory's own collection without
            // disturbing the loop.
            var listItems = new List<BaseItem>(Inventory.Instance.Items);
            foreach (var item in listItems)
            {
                if (!item.IsPurchasedWithRealMoney)
                {
                    Inventory.Instance.Remove(item);
                }
            }
            Inventory.Instance.RemoveAllEmptyIcons();
            var items = Inventory.Instance.Items;
            foreach (var item in this.items)
            {
                // A template matches only when both its pickup path and its count equal the
                // entry's, so an entry with count 3 skips a count-1 template of the same prefab.
                // The first unmatched entry ends the action, and later entries are not added.
                BaseItem itemToAdd = Inventory.AllItems.Find(x => { return x.PickUpPath == item.reference.PrefabName && x.Count == item.count; });
                if (itemToAdd == null)
                {
                    Debug.LogError("No item with name " + item.reference.PrefabName + " was found");
                    return;
                }
                Inventory.Instance.CreateIcon(itemToAdd.Copy(), true);
            }
        }
    }
}
