/*
 * Adds configured items to the player's inventory and optionally equips them. OnEnter runs AddItem
 * for each entry in order, then refreshes the used weapon's ammo view and recalculates inventory
 * weight once. AddItem looks the prefab up in the catalogue and adds a copy unless the mode is
 * EquipOnly. It then finds the inventory entry and its icon, fills ammo for newly added weapons,
 * and equips the icon for Equip and EquipOnly.
 */
using System.Collections.Generic;
using UnityEngine;
using GalteVel;

[MenuLocation("Player/Inventory/Equip item")]
public class EquipItem : Action, IOnEnterHandler
{

    [System.Serializable]
    public class Item
    {
        /// <summary>
        /// Equip adds and equips, and Add only adds. EquipOnly equips an item already in the
        /// inventory without adding one.
        /// </summary>
        public enum AddMode
        {
            Equip,
            Add,
            EquipOnly
        }

        [HideName]
        [SerializeField] public ItemReference item;
        [SerializeField] public int count;
        [SerializeField] public bool playSound;
        [SerializeField] public AddMode addMode;

        [SerializeField] public bool fullAmmo = true;
    }

    [SerializeField] List<Item> itemsToAdd;

    private bool ItemMatches(BaseItem inItem, Item itemToCheck)
    {
        return inItem.PickUpPath == itemToCheck.item.PrefabName;
    }

    public void OnEnter(Transition transition)
    {
        foreach (var item in itemsToAdd)
        {
            AddItem(item);
        }

        var weapon = Player.Instance.UsedWeapon;

        if (weapon)
        {
            weapon.UpdateAmmoView();
        }

        Inventory.Instance.RecalculateWeight();
    }

    private void AddItem(Item item)
    {
        var prefabName = item.item.PrefabName;

        if (string.IsNullOrEmpty(prefabName))
        {
            Debug.LogError("No prefab name was set");
            return;
        }

        var items = Inventory.Instance.Items;

        BaseItem itemToAdd = Inventory.AllItems.Find(x => ItemMatches(x, item));

        if (itemToAdd == null)
        {
            Debug.LogError("No item with name " + item.item.PrefabName + " was found");
            return;
        }

        if (item.addMode != Item.AddMode.EquipOnly)
        {
            var itemReference = itemToAdd.Copy();
            // Non-stackable items are always added as one: count 5 on a sword still adds 1, while
            // a stackable arrow gets 5.
            itemReference.Count = itemReference.IsStackable ? item.count : 1;
            Inventory.Instance.CreateIcon(itemReference, true);
        }

        // The first inventory entry with this prefab name is used; in EquipOnly mode it must
        // already be present, otherwise an error is logged.
        var itemToEquip = items.Find(x => x.PickUpPath == prefabName);
        if (itemToEquip == null)
        {
            Debug.LogError("There are no item to equip");
            return;
        }

        // The icon is matched by its Item, so it must refer to the entry found above.
        var iconToEquip = Inventory.Instance.GetIcons(false).Find(x => x.Item == itemToEquip);

        // Ammo is filled only for items added in this call, never in EquipOnly mode.
        if (item.addMode != Item.AddMode.EquipOnly && item.fullAmmo && iconToEquip.Item is WeaponItem w)
        {
            w.SetFullAmmo();
        }

        if (item.addMode == Item.AddMode.Equip || item.addMode == Item.AddMode.EquipOnly)
        {
            Equpment.Instance.AddItem(iconToEquip, item.playSound, WearTypes.None);
        }
    }
}
