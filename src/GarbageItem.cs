/*
 * Describes a stackable item that cannot be used: it derives straight from StackableItem, so it
 * has no slot and no OnUseItem. Values and GetParameters describe its SQLite row without a slot
 * column, and Copy makes a clone with its own Properties dictionary.
 */
using Mono.Data.Sqlite;

/// <summary>
/// Garbage item class
/// </summary>
public class GarbageItem : StackableItem
{
    public GarbageItem() { }

    public GarbageItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, WearTypes wearType, WearState wearState)
        : base(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, wearType, wearState)
    { }

    /// <summary>
    /// Full DB values for Garbage Item
    /// </summary>
    public override string Values
    {
        get
        {
            // The list ends at @WearState because there is no slot column; GetParameters must
            // supply each of these twelve names.
            return @"(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @Count, @WearType, @WearState)";
        }
    }

    /// <summary>
    /// Full list of SQL-parameters for Garbage Item
    /// </summary>
    /// <returns>List of SQL-parameters for Garbage Item</returns>
    public override SqliteParameter[] GetParameters()
    {
        // @Id is bound to null, and the wear enums are bound as ints, the same as for the usable
        // items.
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
                       new SqliteParameter("@WearType", (int) WearType),
                       new SqliteParameter("@WearState", (int)this.wearState)
                   };
    }

    public override BaseItem Copy()
    {
        // StackableItem bases equality and hashing on IconPath only, so the clone compares equal
        // to the original.
        GarbageItem newItem = (GarbageItem)MemberwiseClone();
        newItem.Properties = new System.Collections.Generic.Dictionary<string, object>(Properties);
        return newItem;
    }
}
