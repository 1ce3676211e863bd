/*
 * Builds an item from a database row and writes it back: the features come in as a JSON string,
 * are parsed into an ItemInfo and are serialized to JSON again when saved. Values names the SQL
 * parameters in column order, and GetParameters gives one value for each of those names. Copy
 * clones the item for separate use.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Newtonsoft.Json;

/// <summary>
/// An item whose behaviour comes from its features (Infos, stored as JSON): detectors, kits,
/// attachments. A "stackable" feature makes it stack.
/// </summary>
public class SpecialItem : BaseItem
{
    public string ModelPath { get; protected set; }
    public ItemInfo Infos { get; protected set; }

    public SpecialItem() { }

    public SpecialItem(string table, int id, string name, string description, float weight, float price,
        ItemSize iconSize, string iconPath, string pickUpPath, string modelPath, string infos, WearTypes wearType,
        WearState wearState, int count)
        : base(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, wearType, wearState)
    {
        ModelPath = modelPath;
        // A null or empty string gives a fresh ItemInfo without calling the JSON parser.
        Infos = string.IsNullOrEmpty(infos) ? new ItemInfo() : JsonConvert.DeserializeObject<ItemInfo>(infos);
        m_count = count;
    }

    public override string Values
    {
        get
        {
            return "(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @Count, @ModelPath, @Infos, @WearType, @WearState)";
        }
    }

    public override SqliteParameter[] GetParameters()
    {
        // Each name listed in Values has a parameter here, and binding is by name. The two enums
        // are stored as their int values.
        return new[]
        {
            new SqliteParameter("@Id", null),
            new SqliteParameter("@Name", Name),
            new SqliteParameter("@Description", Description),
            new SqliteParameter("@Weight", Weight),
            new SqliteParameter("@Price", Price),
            new SqliteParameter("@IconColumn", IconSize.column),
            new SqliteParameter("@IconRow", IconSize.row),
            new SqliteParameter("@IconPath", IconPath),
            new SqliteParameter("@PickUpPath", PickUpPath),
            new SqliteParameter("@Count", Count),
            new SqliteParameter("@ModelPath", ModelPath),
            new SqliteParameter("@Infos", JsonConvert.SerializeObject(Infos)),
            new SqliteParameter("@WearType", (int)WearType),
            new SqliteParameter("@WearState", (int)wearState)
        };
    }

    public override BaseItem Copy()
    {
        // MemberwiseClone copies fields shallowly, so the clone still shares Infos and other
        // reference fields with the original.
        var item = (SpecialItem)MemberwiseClone();
        // Properties gets its own dictionary, so adding or removing keys on the copy leaves the
        // original unchanged.
        item.Properties = new Dictionary<string, object>(Properties);
        return item;
    }
}
