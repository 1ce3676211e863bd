using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Which item holders (boxes, the inventory, traders) the player's save knows, stored in
/// PlayerSaveManager under SavePath. Their items live in the save's item database (SceneData by
/// holder id), so they are copied into a slot together with it.
/// </summary>
public class ItemSaveInfo
{
    public static readonly string SavePath = "item holders";

    [JsonProperty]
    private List<int> holders = new List<int>();

    public bool HasHolder(int id)
    {
        return holders.Contains(id);
    }

    public Holder GetHolderForId(int id)
    {
        if (!holders.Contains(id))
        {
            holders.Add(id);
        }
        return new Holder(id);
    }

    public void RemoveHolder(int id)
    {
        holders.Remove(id);
    }

    public class Holder
    {
        private readonly int id;

        public Holder(int id)
        {
            this.id = id;
        }

        public List<BaseItem> Items => SQLite.Instance.GetItems(id);

        public void UpdateItems(List<BaseItem> items)
        {
            SQLite.Instance.UpdateBoxItems(new List<KeyValuePair<int, List<BaseItem>>> { new KeyValuePair<int, List<BaseItem>>(id, items) });
        }
    }
}
