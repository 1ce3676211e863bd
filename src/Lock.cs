/*
 * Lock that opens when the player holds its primary key or any of the additional keys. It can
 * consume one unit of that key and shows a localized success message. TryOpen fires onAlreadyOpen
 * when the connected door is already open, and otherwise fires onSuccess or onFailure. Image finds
 * the key's icon among the inventory icons, or builds one for the primary key. It caches the
 * sprite per pickup path in a static dictionary shared by all locks. Sprite exposes that image
 * only while the connected door is locked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Localization;

public class Lock : BaseLock
{
    [SerializeField]
    private bool removeKey = true;
    [SerializeField]
    private List<ItemReference> additionalKeys = new List<ItemReference>();

    private Sprite sprite;

    [SerializeField]
    private ItemReference key;

    [SerializeField]
    private LocalizedStringBundle onSuccessMessage;
    [SerializeField]
    private UnityEvent onSuccess;
    [SerializeField]
    private UnityEvent onFailure;
    [SerializeField]
    private UnityEvent onAlreadyOpen;

    [SerializeField]
    private Door connectedDoor;

    /// <summary>
    /// Shared by every Lock and keyed by PickUpPath; entries are only ever added.
    /// </summary>
    private static Dictionary<string, Sprite> spriteByPrefabPath = new Dictionary<string, Sprite>();

    public override Sprite Sprite
    {
        get
        {
            // No sprite without a connected door or while that door is unlocked.
            if(connectedDoor && connectedDoor.IsLocked)
            {
                return Image;
            }
            return null;
        }
    }

    public override Sprite Image
    {
        get
        {
            var icons = Inventory.Instance.GetIcons(false);

            // Icons of items the player holds are searched first: the primary key, then each set
            // additional key in order.
            var icon = icons.Find(x => x.Item.PickUpPath == key.PrefabName);

            if (icon == null)
            {
                foreach (var additionalKey in additionalKeys)
                {
                    if(additionalKey.IsSet)
                    {
                        icon = icons.Find(x => x.Item.PickUpPath == additionalKey.PrefabName);
                        if (icon != null)
                            break;
                    }
                    
                }
            }

            // If no key is held, only the primary key's item definition is used, and its icon is
            // built from IconPath.
            if (icon == null)
            {
                var item = Inventory.AllItems.Find(x => x.PickUpPath == key.PrefabName);
                if (item == null)
                    return null;
                Sprite holder = null;

                if (!spriteByPrefabPath.TryGetValue(item.PickUpPath, out holder))
                {
                    var obj = ObjectManager.Instance.GetObject(item.IconPath);
                    icon = obj.GetComponent<IconItem>();
                    icon.Initialize(item);
                }
                else
                {
                    // A cached sprite is returned without building an icon.
                    return holder;
                }
            }

            if (icon == null)
                return null;

            // The first sprite seen for a pickup path is kept and is returned from then on.
            if (!spriteByPrefabPath.ContainsKey(icon.Item.PickUpPath))
            {
                spriteByPrefabPath.Add(icon.Item.PickUpPath, icon.Image.sprite);
            }

            return spriteByPrefabPath[icon.Item.PickUpPath];
        }
    }

    public override bool TryOpen()
    {
        if (connectedDoor && connectedDoor.IsOpen)
        {
            onAlreadyOpen.Invoke();
            return true;
        }

        // Primary key is tried first, then the additional keys; any key that works invokes
        // onSuccess.
        if (!TryUnlock(key))
        {
            foreach(var addidionalKey in additionalKeys)
            {
                if(TryUnlock(addidionalKey))
                {
                    onSuccess.Invoke();
                    return true;
                }
            }

            onFailure.Invoke();
            return false;
        }

        onSuccess.Invoke();
        return true;
    }

    public void Open()
    {
        TryOpen();
    }

    private bool TryUnlock(ItemReference key)
    {
        // An unset reference never unlocks.
        if (!key.IsSet)
            return false;

        // The inventory is checked only when removeKey is set, and one unit of the key is then
        // consumed.
        if(removeKey)
        {
            var itemToRemove = Inventory.Instance.GetItem(key.PrefabName);

            if (itemToRemove == null)
                return false;

            Inventory.Instance.Remove(itemToRemove, 1);
        }

        // Shown on each successful unlock, before the caller fires onSuccess.
        UIManager.Instance.ShowText((string)onSuccessMessage);

        return true;
    }
}
