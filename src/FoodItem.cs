/// <summary>
/// Food item class
/// </summary>
public class FoodItem : EdibleItem
{
    /// <summary>
    /// Uses the same argument reordering as AquaItem: healpower and calories come before the wear
    /// values here but after them in EdibleItem, and currentSlot starts at -1.
    /// </summary>
    public FoodItem(string table, int id, string name, string description, float weight, float price,
        ItemSize iconSize, string iconPath, string pickUpPath, int count, string healpower,
        float calories, WearTypes wearType, WearState wearState)
            : base(table, id, name, description,  weight, price, iconSize, iconPath, pickUpPath, count, wearType, wearState, healpower, calories)
    { }

    /// <summary>
    /// Delegates to the constructor above, then overwrites the -1 slot with the given one.
    /// </summary>
    public FoodItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, string healpower, float calories, WearTypes wearType, WearState wearState, int slot)
            : this(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, healpower, calories, wearType, wearState)
    {
        this.currentSlot = slot;
    }
}
