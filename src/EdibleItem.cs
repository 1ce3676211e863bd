/*
 * Extends the drug item with a calorie value and carries it into both the string summary and the
 * SQLite row. It has no Copy of its own, so cloning goes through DrugItem.Copy, and AquaItem and
 * FoodItem build on its constructor.
 */
using Mono.Data.Sqlite;

/// <summary>
/// Edible item class
/// </summary>
public class EdibleItem : DrugItem
{
    /// <summary>
    /// Calories of food pickUp value
    /// </summary>
    public float Calories { get; private set; }

    /// <summary>
    /// Takes wear type and state before healpower and calories, unlike its subclasses'
    /// constructors. There is no slot parameter, so currentSlot starts at -1.
    /// </summary>
    public EdibleItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, WearTypes wearType, WearState wearState, string healpower, float calories)
        : base(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, healpower, wearType, wearState)
    {
        this.Calories = calories;
    }

    /// <summary>
    /// Brief item's info
    /// </summary>
    /// <returns>Brief item's info</returns>
    public override string ToString()
    {
        // Appends the heal and calorie text directly after base.ToString(). For example, HealPower
        // "5" with 2.5 calories adds "Healpower: 5, Calories: 2.5".
        return base.ToString() + string.Format("Healpower: {0}, Calories: {1}", HealPower, Calories);
    }

    /// <summary>
    /// Full DB values for Edible Item
    /// </summary>
    public override string Values
    {
        get
        {
            // Adds @Calories between @HealPower and @WearType, giving fifteen placeholders that
            // GetParameters must match by name.
            return @"(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @Count, @HealPower, @Calories, @WearType, @WearState, @CurrentSlot)";
        }
    }

    /// <summary>
    /// Full list of SQL-parameters for Edible Item
    /// </summary>
    /// <returns>List of SQL-parameters for Edible Item</returns>
    public override SqliteParameter[] GetParameters()
    {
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
                       new SqliteParameter("@Calories", Calories),
                       new SqliteParameter("@WearType", (int) WearType),
                       new SqliteParameter("@WearState", (int)wearState),
                       new SqliteParameter("@CurrentSlot", currentSlot)
                   };
    }
}
