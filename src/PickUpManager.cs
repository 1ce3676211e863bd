using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Items lying in the scenes: places a scene's pickups from the item database (PickUpData) when it
/// loads, and writes the ones lying there back when the game is saved or the scene is left.
/// </summary>
public class PickUpManager
{
    private static readonly PickUpManager instance = new PickUpManager();

    public static PickUpManager Instance => instance;

    /// <summary>
    /// A new pickup object for the item, made from the prefab at its PickUpPath.
    /// </summary>
    public PickUpItem GetPickUp(BaseItem item)
    {
        var obj = ObjectManager.Instance.GetObject(item.PickUpPath);
        var pickUp = obj.GetComponent<PickUpItem>();
        if (pickUp == null)
        {
            if (obj.GetComponent<Rigidbody>() == null)
                obj.AddComponent<Rigidbody>();
            pickUp = obj.AddComponent<PickUpItem>();
        }
        pickUp.Initialize(item);
        return pickUp;
    }

    /// <summary>
    /// Places the scene's pickups: those of the save, or of the shipped database when the save has
    /// none for the scene or useDefault is set.
    /// </summary>
    public void CreatePickUpItems(string sceneName, bool useDefault)
    {
        foreach (var data in SQLite.Instance.GetPickUp(sceneName, useDefault))
        {
            var pickUp = GetPickUp(data.Item);
            pickUp.transform.position = data.Position;
            pickUp.transform.rotation = data.Rotation;
            pickUp.Initialize(data.Id, data.Item);
        }
    }

    /// <summary>
    /// Replaces the scene's pickups in the save with those lying there now; a scene left empty is
    /// saved empty, so it does not get the shipped pickups again.
    /// </summary>
    public void SavePickUpItems(string sceneName)
    {
        var pickUps = GetScenePickUps(sceneName);

        SQLite.Instance.RemovePickUp(sceneName);
        if (pickUps.Count > 0)
            SQLite.Instance.SavePickUp(pickUps, sceneName);
        else
            SQLite.Instance.SaveEmptyPickUp(sceneName);
    }

    /// <summary>
    /// Saves the scene's pickups and takes them out of the world, when the scene is left.
    /// </summary>
    public void RemovePickUpItems(string sceneName)
    {
        SavePickUpItems(sceneName);
        foreach (var pickUp in GetScenePickUps(sceneName))
        {
            Object.Destroy(pickUp.gameObject);
        }
    }

    private static List<PickUpItem> GetScenePickUps(string sceneName)
    {
        var result = new List<PickUpItem>();
        foreach (var pickUp in Object.FindObjectsOfType<PickUpItem>())
        {
            if (pickUp.Item != null && pickUp.gameObject.scene.name == sceneName)
                result.Add(pickUp);
        }
        return result;
    }
}
