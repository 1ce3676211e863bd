using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prefabs of items by the paths the item database names: IconPath ("Assets/Resources/Icons/X.prefab"),
/// PickUpPath and ModelPath. A path is looked up in Resources from after "Resources/", without its
/// extension. Missing art gives a blank placeholder: an empty object, or for an icon path an
/// inventory icon (Image, IconItem and its child count Text) so items still show in the cells.
/// </summary>
public class ObjectManager
{
    private static readonly ObjectManager instance = new ObjectManager();

    public static ObjectManager Instance => instance;

    private const string resourcesFolder = "Resources/";
    private const string iconsFolder = "Icons/";

    private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    private static readonly FieldInfo iconCount = typeof(IconItem).GetField("count", BindingFlags.Instance | BindingFlags.NonPublic);

    private static string GetResourcePath(string path)
    {
        int start = path.IndexOf(resourcesFolder);
        if (start >= 0)
        {
            path = path.Substring(start + resourcesFolder.Length);
        }
        int extension = path.LastIndexOf('.');
        if (extension > path.LastIndexOf('/'))
        {
            path = path.Substring(0, extension);
        }
        return path;
    }

    private static bool IsIconPath(string path)
    {
        return GetResourcePath(path).StartsWith(iconsFolder);
    }

    /// <summary>
    /// The prefab itself (not a copy): only to read its components.
    /// </summary>
    public GameObject GetPrefab(string path)
    {
        GameObject prefab;
        if (prefabs.TryGetValue(path, out prefab) && prefab != null)
        {
            return prefab;
        }

        prefab = ResourcesLoader.Load<GameObject>(GetResourcePath(path));
        if (prefab == null)
        {
            prefab = CreatePlaceholder(path);
            prefab.SetActive(false);
            Object.DontDestroyOnLoad(prefab);
        }
        prefabs[path] = prefab;
        return prefab;
    }

    /// <summary>
    /// A new object made from the prefab at path.
    /// </summary>
    public GameObject GetObject(string path)
    {
        var prefab = ResourcesLoader.Load<GameObject>(GetResourcePath(path));
        if (prefab == null)
        {
            return CreatePlaceholder(path);
        }
        return Object.Instantiate(prefab);
    }

    private static GameObject CreatePlaceholder(string path)
    {
        var placeholder = new GameObject(GetResourcePath(path));
        if (IsIconPath(path))
        {
            // IconItem brings its Image and RectTransform; its count label is wired as an icon prefab wires it.
            var count = new GameObject("Count").AddComponent<Text>();
            count.transform.SetParent(placeholder.transform, false);
            iconCount.SetValue(placeholder.AddComponent<IconItem>(), count);
        }
        return placeholder;
    }
}
