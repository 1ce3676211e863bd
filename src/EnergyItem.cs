/*
 * Describes a usable stackable item carrying an energy amount, with the same SQLite and cloning
 * pattern as the other usable items. Values lists named placeholders with @Energy after @Count,
 * and GetParameters binds them from the current fields. Copy returns a clone that gets its own
 * Properties dictionary.
 */
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Energy item class
/// </summary>
public class EnergyItem : UsedItem
{
    /// <summary>
    /// Energy pickUp value
    /// </summary>
    public float Energy { get; private set; }

    public EnergyItem() { }

    /// <summary>
    /// Slot -1 is passed explicitly; the overload below runs this first and then sets the real
    /// slot.
    /// </summary>
    public EnergyItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, float energy, WearTypes wearType, WearState wearState)
        : base(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, wearType, wearState, -1)
    {
        this.Energy = energy;
    }

    public EnergyItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, float energy, WearTypes wearType, WearState wearState, int slot)
        : this(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, energy, wearType, wearState)
    {
        this.currentSlot = slot;
    }

    /// <summary>
    /// Full DB values for Energy Item
    /// </summary>
    public override string Values
    {
        get
        {
            return @"(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @Count, @Energy, @WearType, @WearState, @CurrentSlot)";
        }
    }

    /// <summary>
    /// Full list of SQL-parameters for Energy Item
    /// </summary>
    /// <returns>List of SQL-parameters for Energy Item</returns>
    public override SqliteParameter[] GetParameters()
    {
        // Every name here must match a placeholder in Values; @Id is bound to null, and WearType
        // and wearState are stored as ints.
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
                       new SqliteParameter("@Energy", Energy),
                       new SqliteParameter("@WearType", (int) WearType),
                       new SqliteParameter("@WearState", (int)wearState),
                       new SqliteParameter("@CurrentSlot", currentSlot)
                   };
    }

    public override BaseItem Copy()
    {
        // The clone shares its other reference fields with the original, including the OnUseItem
        // handlers. Only Properties is copied into a new dictionary, and a null Properties would
        // make that constructor throw.
        EnergyItem newItem = (EnergyItem)MemberwiseClone();
        newItem.Properties = new System.Collections.Generic.Dictionary<string, object>(Properties);
        return newItem;
    }
}
