/*
 * An asset that keeps a list of named categories, each with its own GUID string, and a separate
 * table assigning a category string to items identified by table name and id. Lookups translate
 * between a category's name and its GUID by linear search and return null when nothing matches.
 * With duplicate names or GUIDs, the first match in the list wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Categories/Create categories holder")]
public class CategoriesHolder : ScriptableObject
{
    [Serializable]
    public class Category
    {
        [SerializeField] private string categoryName;
        /// <summary>
        /// A new GUID is made whenever the object is constructed. GenerateGUID replaces it when
        /// forced or when the stored value is empty.
        /// </summary>
        [HideInInspector, SerializeField] private string guid = System.Guid.NewGuid().ToString(); 

        public string CategoryName => categoryName;
        public string Guid => guid;

        public bool GenerateGUID(bool force)
        {
            // Returns whether a new GUID was assigned, so a caller can tell whether the asset
            // changed.
            bool needToRegenerate = force || string.IsNullOrEmpty(guid);
            if (needToRegenerate)
            {
                guid = System.Guid.NewGuid().ToString();
            }
            return needToRegenerate;
        }        
    }


    [Serializable]
    public class ItemInfo
    {
        public string Category;
        public int Id;
        public string Table;
    }

    [Serializable]
    public class CategoryInfo
    {
        public List<ItemInfo> items = new List<ItemInfo>();

        /// <summary>
        /// Updates the entry if it exists, otherwise adds one. An item is matched on both id and
        /// table, so the same id in two tables gives two separate entries.
        /// </summary>
        public void SetItemCategory(string table, int id, string category)
        {
            var itemInfo = items.Find(x => x.Id == id && x.Table == table);
            if(itemInfo == null)
            {
                itemInfo = new ItemInfo() { Id = id, Table = table, Category = category };
                items.Add(itemInfo);
            }
            else
            {
                itemInfo.Category = category;
            }
        }

        /// <summary>
        /// Returns null for an item that was never assigned a category.
        /// </summary>
        public string GetItemCategory(string table, int id)
        {
            var itemInfo = items.Find(x => x.Id == id && x.Table == table);
            if(itemInfo == null)
            {
                return null;
            }
            return itemInfo.Category;
        }
    }

    [SerializeField] private List<Category> categories = new List<Category>();
    [SerializeField, HideInInspector] private CategoryInfo categoryInfo = new CategoryInfo(); 

    public List<string> AllCategoryNames => categories.ConvertAll<string>(x => x.CategoryName);
    public CategoryInfo ItemsCategoryInfo => categoryInfo;

    public string GetCategoryName(string guid)
    {
        var category = categories.Find(x => x.Guid == guid);
        if (category == null)
        {
            return null;
        }
        return category.CategoryName;
    }

    public string GetCategoryGuid(string name)
    {
        var category = categories.Find(x => x.CategoryName == name);
        if(category == null)
        {
            return null;
        }
        return category.Guid;
    }
}
