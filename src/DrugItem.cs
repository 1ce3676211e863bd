/*
 * Models a usable stackable item whose HealPower is kept as text and may name a script through an
 * "include:" prefix. The constructors fill in the base item and the slot. Values and GetParameters
 * give the matching SQLite placeholders and bound values, and Copy clones the item with its own
 * Properties dictionary.
 */
using Mono.Data.Sqlite;
using System;
using UnityEngine;

/// <summary>
/// Drug item class
/// </summary>
public class DrugItem : UsedItem
{
    //Heal power value
    public string HealPower { get; private set; }

    static readonly string includeString = "include:";

    /// <summary>
    /// Returns null unless HealPower starts with the prefix; otherwise returns what follows it,
    /// trimmed, so "include: potion " gives "potion". A null HealPower throws here.
    /// </summary>
    public string ScriptName
    {
        get
        {
            string h = HealPower;

            if (!h.StartsWith (includeString)) {
                return null;
            }

            string sub = h.Substring (includeString.Length).Trim ();

            return sub;
        }
    }

    public DrugItem() { }

    /// <summary>
    /// Passes -1 as the slot explicitly; the overload below runs this first and then replaces it.
    /// </summary>
    public DrugItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, string healpower, WearTypes wearType, WearState wearState)
        : base(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, wearType, wearState, -1)
    {
        this.HealPower = healpower;
    }

    public DrugItem(string table, int id, string name, string description, float weight, float price,
        ItemSize iconSize, string iconPath, string pickUpPath, int count, string healpower, WearTypes wearType, WearState wearState, int slot)
            : this(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, healpower, wearType, wearState)
    {
        this.currentSlot = slot;
    }

    /// <summary>
    /// Full DB values for Drug Item
    /// </summary>
    public override string Values
    {
        get
        {
            return @"(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @Count, @HealPower, @WearType, @WearState, @CurrentSlot)";
        }
    }

    /// <summary>
    /// Full list of SQL-parameters for Drug Item
    /// </summary>
    /// <returns>List of SQL-parameters for Drug Item</returns>
    public override SqliteParameter[] GetParameters()
    {
        // @HealPower is bound as the raw string with any prefix included, and @Id is bound to
        // null.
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
                       new SqliteParameter("@HealPower", HealPower),
                       new SqliteParameter("@WearType", (int) WearType),
                       new SqliteParameter("@WearState", (int)wearState),
                       new SqliteParameter("@CurrentSlot", currentSlot)
                   };
    }

    public override BaseItem Copy()
    {
        // MemberwiseClone keeps the runtime type. EdibleItem, AquaItem and FoodItem do not
        // override Copy, so they also clone through here into their own types.
        DrugItem newItem = (DrugItem)MemberwiseClone();
        newItem.Properties = new System.Collections.Generic.Dictionary<string, object>(Properties);
        return newItem;
    }
}
