/*
 * Consumable item holding an anti-radiation amount, saved to SQLite like the other items with the
 * current slot as an extra column. The short constructor passes -1 to the base as the slot. The
 * longer one chains to it and then sets currentSlot to the given value.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;

public class AntiradinItem : UsedItem {
    public float AntiRadiation {
        get;
        private set;
    }
    /// <summary>
    /// Returns a fixed table name, independent of the table passed to the constructor.
    /// </summary>
    public string TableName {
        get { return "SavedAntiradinItem"; }
    }

    public override string Values {
        get {
            return "(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @Count, @Antiradin, @WearType, @WearState, @CurrentSlot)";
        }
    }

    public AntiradinItem () {

    }
    public AntiradinItem (string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, float antiRadin, WearTypes wearType, WearState wearState) 
    : base (table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, wearType, wearState, -1) {
        AntiRadiation = antiRadin;
    }

    public AntiradinItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, float antiRadin, WearTypes wearType, WearState wearState, int slot)
    : this (table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, antiRadin, wearType, wearState)
    {
        // Runs after the chained constructor has set the slot to -1, so the given slot replaces
        // it.
        this.currentSlot = slot;
    }

    public override SqliteParameter[] GetParameters()
    {
        // Follows the same order as the Values list, with @CurrentSlot last and Id bound as null.
        return new[] {
			new SqliteParameter ("@Id", null),
            new SqliteParameter ("@Name", Name),
            new SqliteParameter ("@Description", Description),
            new SqliteParameter ("@Weight", Weight),
            new SqliteParameter ("@Price", Price),
            new SqliteParameter ("@IconColumn", IconSize.column),
            new SqliteParameter ("@IconRow", IconSize.row),
            new SqliteParameter ("@IconPath", IconPath),
            new SqliteParameter ("@PickUpPath", PickUpPath),
            new SqliteParameter ("@Count", Count),
            new SqliteParameter ("@Antiradin", AntiRadiation),
            new SqliteParameter ("@WearType", (int)WearType),
            new SqliteParameter ("@WearState", (int)wearState),
            new SqliteParameter ("@CurrentSlot", currentSlot),
        };
    }

    public override BaseItem Copy()
    {
        // Shallow clone plus a separate copy of Properties, so edits to the copy's dictionary do
        // not reach the original.
        var item = (AntiradinItem)MemberwiseClone();
        item.Properties = new Dictionary<string, object>(Properties);
        return item;
    }
}
