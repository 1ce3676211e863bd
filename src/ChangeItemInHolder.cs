/*
 * Edits the item list of the holder with a given id, whether that holder is in a loaded scene or
 * only stored. OnEnter takes the list from a live ItemHolder, or else from the saved ItemSaveInfo,
 * or else from SQLite. It then applies the configured change to each listed item and drops empty
 * entries. When no live holder was found, it writes the list back to the save or the database.
 */
using System.Collections.Generic;
using UnityEngine;
using GalteVel;

[MenuLocation("Items/Change item in holder")]
public class ChangeItemInHolder : Action, IOnEnterHandler
{
    /// <summary>
    /// Add and Replace create missing entries and increase counts, and Remove decreases counts.
    /// Replace and Clear empty the list first, so Clear leaves it empty whatever item changes are
    /// listed.
    /// </summary>
    public enum ChangeType
    {
        Add,
        Remove,
        Replace,
        Clear
    }

    [System.Serializable]
    public class ItemChange
    {
        public ItemReference item;

        /// <summary>
        /// A count of zero or less means one when adding and the whole stack when removing.
        /// </summary>
        [HideName]
        public int count;
    }

    [SerializeField] string comment;
    [SerializeField] ChangeType changeType;
    [SerializeField] int id;
    [SerializeField] List<ItemChange> itemChanges;

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        // FindObjectsOfTypeAll also returns inactive objects and prefab assets; the next line
        // drops those whose scene is not valid, which excludes assets.
        var holders = new List<ItemHolder>(Resources.FindObjectsOfTypeAll<ItemHolder>());

        holders.RemoveAll(x => !x.gameObject.scene.IsValid());

        // Holders whose Id is null are skipped.
        var holder = holders.Find(x => x.Id != null && x.Id.Id == id);

        List<BaseItem> items = null;

        if (holder != null)
        {
            items = holder.Items;
        }
        else
        {
            System.Func<List<BaseItem>> loadItems = () =>
            {
                return SQLite.Instance.GetItems(id, false);
            };

            // A saved entry for this id takes priority over the database contents.
            if (!PlayerSaveManager.HasKey(ItemSaveInfo.SavePath))
            {
                items = loadItems();
            }
            else
            {
                var chosenItems = PlayerSaveManager.LoadSave<ItemSaveInfo>(ItemSaveInfo.SavePath);

                if (chosenItems.HasHolder(id))
                {
                    items = chosenItems.GetHolderForId(id).Items;
                }
                else
                {
                    items = loadItems();
                }
            }
        }

        if (changeType == ChangeType.Replace || changeType == ChangeType.Clear)
        {
            items.Clear();
        }

        foreach (var item in itemChanges)
        {
            // A missing entry is copied from the Inventory.AllItems catalogue with Count 0, so the
            // loop below gives it its amount. The catalogue must contain the prefab name, since
            // Find otherwise yields null.
            if (items.Find(x => x.PickUpPath == item.item.PrefabName) == null)
            {
                if (changeType == ChangeType.Add || changeType == ChangeType.Replace)
                {
                    var itemReference = Inventory.AllItems.Find(x => x.PickUpPath == item.item.PrefabName).Copy();
                    items.Add(itemReference);
                    itemReference.Count = 0;
                }
            }

            for (int i = 0; i < items.Count; i++)
            {
                var physicsItem = items[i];
                if (physicsItem.PickUpPath != item.item.PrefabName)
                {
                    continue;
                }

                // Only the first matching entry is changed. Example: a stack of 5 with count 2
                // leaves 3, while count 0 leaves 0 and that entry is then removed below.
                if (changeType == ChangeType.Remove)
                {
                    physicsItem.Count -= item.count <= 0 ? physicsItem.Count : item.count;
                    break;
                }

                if (changeType == ChangeType.Add || changeType == ChangeType.Replace)
                {
                    // Count 0 adds one; count 4 adds four.
                    physicsItem.Count += item.count <= 0 ? 1 : item.count;
                    break;
                }
            }
        }

        // Entries brought to zero or below are dropped, which is how Remove deletes a whole stack.
        items.RemoveAll(x => x.Count <= 0);

        // A live holder needs no write here. For a stored holder the saved entry is updated and
        // the method returns. Otherwise the list is written to SQLite as a single id-to-items
        // pair.
        if (!holder)
        {
            ItemSaveInfo saveInfo = null;

            if (PlayerSaveManager.HasKey(ItemSaveInfo.SavePath))
            {
                saveInfo = PlayerSaveManager.LoadSave<ItemSaveInfo>(ItemSaveInfo.SavePath);

                if (saveInfo.HasHolder(id))
                {
                    saveInfo.GetHolderForId(id).UpdateItems(items);
                    return;
                }
                else
                {
                    SQLite.Instance.UpdateBoxItems(new List<KeyValuePair<int, List<BaseItem>>> { new KeyValuePair<int, List<BaseItem>>(id, items) });
                }
            }
            else
            {
                SQLite.Instance.UpdateBoxItems(new List<KeyValuePair<int, List<BaseItem>>> { new KeyValuePair<int, List<BaseItem>>(id, items) });
            }
        }
    }
}
