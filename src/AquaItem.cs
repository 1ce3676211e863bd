/// <summary>
/// Water item(or beer or dilutant) class
/// </summary>
public class AquaItem : EdibleItem
{
    /// <summary>
    /// Reorders the arguments for EdibleItem, which takes wearType and wearState before healpower
    /// and calories; the DrugItem constructor underneath leaves currentSlot at -1.
    /// </summary>
    public AquaItem(string table, int id, string name, string description, float weight, float price,
        ItemSize iconSize, string iconPath, string pickUpPath, int count, string healpower,
        float calories, WearTypes wearType, WearState wearState)
            : base(table, id, name, description,  weight, price, iconSize, iconPath, pickUpPath, count, wearType, wearState, healpower, calories)
    { }

    /// <summary>
    /// Runs the constructor above first, then replaces the -1 slot it left with the given slot.
    /// </summary>
    public AquaItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, string healpower, float calories, WearTypes wearType, WearState wearState, int slot)
            : this(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, count, healpower, calories, wearType, wearState)
    {
        this.currentSlot = slot;
    }
}
