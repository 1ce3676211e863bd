/*
 * Keeps a static registry of live instances, so that UpdateCategory can show those whose category
 * name matches exactly and hide all others.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IAPCategoryItem : MonoBehaviour
{
    [SerializeField]
    private string categoryName = "Item";

    private static List<IAPCategoryItem> items = new List<IAPCategoryItem>();

    public static void UpdateCategory(string category)
    {
        foreach (var item in items)
            item.gameObject.SetActive(item.categoryName == category);
    }

    private void Awake()
    {
        items.Add(this);
    }

    private void OnDestroy()
    {
        items.Remove(this);
    }

}
