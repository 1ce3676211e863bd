/*
 * Names an inventory item by its pickup path so Unity and Json.NET can serialize the reference,
 * and resolves that path to an item when needed. The resolved item is cached in a field that is
 * not serialized, and each read of Item returns Copy() of it.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public class ItemReference
{
    [SerializeField]
    [JsonProperty]
    private string prefabName;

    [NonSerialized]
    [JsonIgnore]
    private BaseItem item;

    [JsonProperty(Required = Required.AllowNull)]
    [JsonIgnore]
    public string PrefabName
    {
        get
        {
            return prefabName;
        }
        set
        {
            prefabName = value;
        }
    }

    [JsonProperty(Required = Required.AllowNull)]
    [JsonIgnore]
    public BaseItem Item
    {
        get
        {
            if (item != null) return item.Copy();
            // Requires prefabName to be non-null, since GetHashCode is called on it; check IsSet
            // first. The hash is compared first to reject most entries cheaply, and the full path
            // is then compared to rule out collisions.
            int hash = prefabName.GetHashCode();
            item = Inventory.AllItems.Find(x =>
            {
                return x.PickupPathHash == hash && x.PickUpPath == prefabName;
            });
            if (item == null) return null;
            // The count is set to 1 before copying, so a freshly resolved reference stands for a
            // single item.
            item.Count = 1;
            return item.Copy();
        }
        set
        {
            prefabName = value.PickUpPath;
        }
    }

    /// <summary>
    /// An empty path counts as unset, the same as null.
    /// </summary>
    public bool IsSet { get { return !string.IsNullOrEmpty(prefabName); } }
}
