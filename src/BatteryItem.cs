/*
 * Describes a usable stackable item that carries a capacity value and can write itself to SQLite
 * and clone itself. Values gives the named placeholder list for a row, and GetParameters binds
 * each placeholder to the current field values. The two Copy methods produce clones, one of them
 * with a new count.
 */
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Battery item class
/// </summary>
public class BatteryItem : UsedItem
{
    /// <summary>
    /// Battery capacity
    /// </summary>
    public float Capacity { get; private set; }

    public BatteryItem() { }

    /// <summary>
    /// No slot is passed, so UsedItem's default leaves currentSlot at -1 until the overload below
    /// sets it.
    /// </summary>
    public BatteryItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, float capacity, WearTypes wearType, WearState wearState)
        : base(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, wearType, wearState)
    {
        this.Capacity = capacity;
    }

    public BatteryItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, float capacity, WearTypes wearType, WearState wearState, int slot)
        : this(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, capacity, wearType, wearState)
    {
        this.currentSlot = slot;
    }

    /// <summary>
    /// Full DB values for Battery Item
    /// </summary>
    public override string Values
    {
        get
        {
            // Each placeholder here needs a parameter of the same name in GetParameters, so a
            // column added to one must be added to the other.
            return @"(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @Count, @Capacity, @WearType, @WearState, @CurrentSlot)";
        }
    }

    /// <summary>
    /// Full list of SQL-parameters for Battery Item
    /// </summary>
    /// <returns>List of SQL-parameters for Battery Item</returns>
    public override SqliteParameter[] GetParameters()
    {
        // @Id is bound to null rather than to the id given at construction, and the wear enums are
        // bound as their int values.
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
                       new SqliteParameter("@Capacity", Capacity),
                       new SqliteParameter("@WearType", (int) WearType),
                       new SqliteParameter("@WearState", (int)this.wearState),
                       new SqliteParameter("@CurrentSlot", currentSlot)
                   };
    }

    public override BaseItem Copy(int count)
    {
        BatteryItem newItem = this.Copy() as BatteryItem;
        // Only the count changes on the clone: copying a stack of 5 with count 2 gives a second
        // item holding 2, while this one still holds 5.
        newItem.m_count = (EncryptedInteger)count;
        return newItem;
    }

    public override BaseItem Copy()
    {
        BatteryItem newItem = (BatteryItem)MemberwiseClone();
        // MemberwiseClone shares reference fields, including the OnUseItem handlers. Properties
        // gets a new dictionary holding the same entries, so keys added to or removed from the
        // clone do not touch the original.
        newItem.Properties = new System.Collections.Generic.Dictionary<string, object>(Properties);
        return newItem;
    }
}
