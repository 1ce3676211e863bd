/*
 * Armor item with a protection strength and an optional list of features, and the full constructor
 * sets its count to one. Features are written to SQLite as a JSON string. Copy builds a fresh item
 * through the constructor instead of cloning fields.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Mono.Data.Sqlite;

public class ArmorItem : BaseItem {
    public int Strength {
        get;
        protected set;
    }
    public List<ArmorFeature> Features
    {
        get;
        protected set;
    }

    public ArmorItem() {

    }

    public ArmorItem (string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, 
        int strength, WearTypes wearType, WearState wearState, params ArmorFeature[] features) : base (table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, wearType, wearState) {
        m_count = 1;
        Strength = strength;
        // With a null or empty features array, Features stays null rather than becoming an empty
        // list, and @Features is then the JSON text null.
        if (features!=null && features.Length>0)
            Features = new List<ArmorFeature>(features);

    }

    public override string ToString()
    {
        return base.ToString() + string.Format("Protection:{0}, WearOn:{1}, CanWearOn:{2}", Strength, wearState, WearType);
    }


    public override string Values {
        get {
            return "(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @Count, @Strength, @Features, @WearType, @WearState)";
        }
    }
    public override SqliteParameter[] GetParameters () {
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
            new SqliteParameter ("@Count", Count),
            new SqliteParameter ("@Strength", Strength),
            new SqliteParameter ("@Features", JsonConvert.SerializeObject(Features)),
            new SqliteParameter ("@WearType", (int)WearType),
            new SqliteParameter ("@WearState", (int)wearState)
        };
    }
    public override BaseItem Copy ()
    {
        // Rebuilding through the constructor gives the copy its own Features list from ToArray. It
        // also resets the count to one. Any state not carried by these arguments, other than
        // Properties, starts fresh instead of matching the original.
        var item = new ArmorItem(Table, Id, Name, Description, Weight, Price, IconSize, IconPath, PickUpPath, Strength, WearType, wearState, Features != null ? Features.ToArray() : null);
        item.Properties = new Dictionary<string, object>(Properties);
       return item; 
    }
}
