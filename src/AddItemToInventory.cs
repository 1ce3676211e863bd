/*
 * Adds a copy of a catalogue item to the player's inventory when the transition enters this
 * action. OnEnter checks the prefab name and searches Inventory.AllItems with ItemMatches. It
 * hands a copy of the first match to Inventory.CreateIcon. A missing name or a missing match only
 * logs an error.
 */
using GalteVel;

[MenuLocation("Player/Inventory/Add item")]
public class AddItemToInventory : Action, IOnEnterHandler
{
    [UnityEngine.SerializeField] ItemReference item;

    [UnityEngine.SerializeField] IntegerVariable count;

    /// <summary>
    /// Compares the stored pickup-path hash first and then the full string. When count is set, the
    /// catalogue entry's own Count must also equal it, so count 5 selects only an entry whose Count
    /// is 5.
    /// </summary>
    private bool ItemMatches(BaseItem inItem)
    {
        var id = item.PrefabName.GetHashCode();
        if (count == null)
        {
            return inItem.PickupPathHash == id && inItem.PickUpPath == item.PrefabName;
        }
        return inItem.PickupPathHash == id && inItem.PickUpPath == item.PrefabName && inItem.Count == count.IntegerValue;
    }

    public void OnEnter(Transition transition)
    {
        if (string.IsNullOrEmpty(item.PrefabName))
        {
            UnityEngine.Debug.LogError("No prefab name was set");
            return;
        }

        var itemsInInventory = Inventory.Instance.Items;

        BaseItem itemToAdd = Inventory.AllItems.Find(ItemMatches);

        if (itemToAdd == null)
        {
            UnityEngine.Debug.LogError("No item with name " + item.PrefabName + " was found");
            return;
        }

        Inventory.Instance.CreateIcon(itemToAdd.Copy(), true);
    }
}
