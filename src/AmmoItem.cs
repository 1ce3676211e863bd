/*
 * Ammunition item that adds a caliber to a stackable item and turns itself into named SQLite
 * parameters matching the Values placeholder list. Copy gives a shallow clone that has its own
 * Properties dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;

public class AmmoItem : StackableItem {
    public CALIBER Caliber {
        get;
        private set;
    }

    public AmmoItem() {

    }

    public AmmoItem (string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, CALIBER caliber, WearTypes wearType, WearState wearState)
    : base (table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, wearType, wearState) {
        Caliber = caliber;
    }

    /// <summary>
    /// Placeholder list for the insert, and each name here must match a parameter from
    /// GetParameters, because they bind by name and not by position.
    /// </summary>
    public override string Values {
        get {
            return "(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @Count, @Caliber, @WearType, @WearState)";
        }
    }

    public override SqliteParameter[] GetParameters () {
        // Id is bound as null instead of the item's Id, and the caliber enum is stored as its int
        // value.
        return new [] {
			new SqliteParameter ("@Id", null),
            new SqliteParameter ("@Name", Name),
            new SqliteParameter ("@Description", Description),
            new SqliteParameter ("@Weight", Weight),
            new SqliteParameter ("@Price", Price),
            new SqliteParameter ("@IconColumn", IconSize.column),
            new SqliteParameter ("@IconRow", IconSize.row),
            new SqliteParameter ("@IconPath", IconPath),
            new SqliteParameter ("@PickUpPath", PickUpPath),
            new SqliteParameter ("@Caliber", (int)Caliber),
            new SqliteParameter ("@Count", Count),
            new SqliteParameter ("@WearType", (int)WearType),
            new SqliteParameter ("@WearState", (int)wearState)
        };
    }

    public override string ToString()
    {
        return base.ToString() + string.Format("Caliber: {0}", Caliber.ToString());
    }

    public override BaseItem Copy ()
    {
        // MemberwiseClone shares reference fields with the original, so Properties is replaced
        // with a new dictionary holding the same entries, and the copy's properties can then
        // change on their own.
        var item = (AmmoItem)MemberwiseClone();
        item.Properties = new Dictionary<string, object>(Properties);
        return item;
    }
}
