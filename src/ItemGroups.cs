/*
 * Defines serializable lists of item references, each an id plus a table, that resolve into copies
 * of items loaded from SQLite. Weighted lists are collected in an ItemsGroupSet asset.
 * GetRandomGroup picks one group with probability proportional to its weight, and the caller can
 * then call GetItems on it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GroupItem
{
    [SerializeField] private int id;
    [SerializeField] private string table;

    public int Id
    {
        get { return id; }
    }

    public string Table
    {
        get { return table; }
    }
}

[System.Serializable]
public class ItemsGroup
{
    /// <summary>
    /// Static cache shared by every group; it is loaded from SQLite on the first GetItems call and
    /// reused afterwards.
    /// </summary>
    private static List<BaseItem> allItems;

    [SerializeField] private List<GroupItem> items;

    public List<GroupItem> Items
    {
        get { return items; }
    }

    public List<BaseItem> GetItems()
    {
        if (allItems == null)
        {
            allItems = SQLite.GetAllItems(false);
        }

        List<BaseItem> ret = new List<BaseItem>();
        for (int i = 0; i < items.Count; i++)
        {
            var item = Items[i];
            // An entry with id -1 or an empty table is skipped. Any other entry adds every item in
            // the cache whose id and table both match.
            if (item.Id != -1 && !string.IsNullOrEmpty(item.Table))
            {
                for (int j = 0; j < allItems.Count; j++)
                {
                    var pickableItem = allItems[j];
                    if (pickableItem.Id == item.Id && pickableItem.Table == item.Table)
                    {
                        // Each match is copied, so callers get their own item objects rather than
                        // the cached ones.
                        ret.Add(pickableItem.Copy());
                    }
                }
            }
        }

        return ret;
    }
}

[System.Serializable]
public class WeighedItemsGroup : ItemsGroup
{
    [SerializeField] private float weight = 1f;
    public float Weight
    {
        get { return weight; }
    }
}

[CreateAssetMenu(fileName = "Items", menuName = "Items group")]
public class ItemsGroupSet : ScriptableObject
{
    [SerializeField] private List<WeighedItemsGroup> groups;

    /// <summary>
    /// Draws a number in [0, sum] and returns the first group whose running weight total exceeds
    /// it. For example, with weights 1 and 3 the sum is 4, a draw of 0.5 picks the first group and
    /// a draw of 2 picks the second. If the weights sum to zero, no group is picked and the result
    /// is null.
    /// </summary>
    public ItemsGroup GetRandomGroup()
    {
        if (groups.Count == 0)
        {
            return null;
        }

        float sum = 0;
        for (int i = 0; i < groups.Count; i++)
        {
            sum += groups[i].Weight;
        }

        float random = Random.Range(0f, sum);
        float temp = 0f;
        for (int i = 0; i < groups.Count; i++)
        {
            var group = groups[i];
            temp += group.Weight;
            if (temp > random)
            {
                return groups[i];
            }
        }

        return null;
    }
}
