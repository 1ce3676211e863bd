/*
 * Marker component. When it is on an item's prefab, ItemInspector hides the text button unless the
 * player owns the item and the item is not in the bag.
 */
using UnityEngine;

public class TextReadDisallower : MonoBehaviour
{

}
