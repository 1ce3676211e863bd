using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves what every item holder of the loaded scenes holds (the inventory, boxes, traders) into the
/// save before the game is written.
/// </summary>
public static class ItemHolderSaveHandler
{
    public static void Save()
    {
        var info = PlayerSaveManager.LoadSave<ItemSaveInfo>(ItemSaveInfo.SavePath) ?? new ItemSaveInfo();
        var contents = new List<KeyValuePair<int, List<BaseItem>>>();

        foreach (var holder in Object.FindObjectsOfType<ItemHolder>())
        {
            if (holder.Id == null)
                continue;

            contents.Add(new KeyValuePair<int, List<BaseItem>>(holder.Id.Id, holder.Items));
            info.GetHolderForId(holder.Id.Id);
        }

        SQLite.Instance.UpdateBoxItems(contents);
        PlayerSaveManager.AddSave(ItemSaveInfo.SavePath, info);
    }
}
