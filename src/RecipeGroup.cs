using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recipes a workbench knows, looked up by what lies on it.
/// </summary>
[CreateAssetMenu(menuName = "Crafting/Recipe group")]
public class RecipeGroup : ScriptableObject
{
    [SerializeField]
    private List<Recipe> recipes = new List<Recipe>();

    /// <summary>
    /// The first recipe of the type whose ingredients are exactly the items of the icons: each
    /// ingredient in its count (a stack counts its items, other items one each) and nothing else.
    /// </summary>
    public Recipe GetRecipeFor(List<IconItem> icons, Recipe.RecipeType type)
    {
        var counts = new Dictionary<string, int>();
        foreach (IconItem icon in icons)
        {
            string path = icon.Item.PickUpPath;
            int count;
            counts.TryGetValue(path, out count);
            counts[path] = count + (icon.Item.IsStackable ? icon.Item.Count : 1);
        }
        return recipes.Find(recipe => recipe != null && recipe.Type == type && Matches(recipe, counts));
    }

    private static bool Matches(Recipe recipe, Dictionary<string, int> counts)
    {
        var needed = new Dictionary<string, int>();
        foreach (Recipe.CraftItemInfo ingredient in recipe.Ingredients)
        {
            int count;
            needed.TryGetValue(ingredient.PrefabName, out count);
            needed[ingredient.PrefabName] = count + ingredient.Count;
        }
        if (needed.Count != counts.Count)
        {
            return false;
        }
        foreach (var pair in needed)
        {
            int count;
            if (!counts.TryGetValue(pair.Key, out count) || count != pair.Value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Any recipe of the group, or null for an empty group.
    /// </summary>
    public Recipe GetRandomRecipe()
    {
        return recipes.Count == 0 ? null : recipes[Random.Range(0, recipes.Count)];
    }
}
