using System.Collections.Generic;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CraftingTests
{
    static T Info<T>(string prefabName, int count, float probability = 1f) where T : Recipe.CraftItemInfo, new()
    {
        var info = new T();
        World.Set(info, "prefabName", prefabName);
        World.Set(info, "count", count);
        if (info is Recipe.ResutingCraftInfo)
            World.Set(info, "probability", probability);
        return info;
    }

    static Recipe MakeRecipe(string name, Recipe.RecipeType type, Recipe.ResutingCraftInfo result, params Recipe.CraftItemInfo[] ingredients)
    {
        Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
        World.Set(recipe, "recipeName", new LocalizedStringBundle(new[] { new LocalizedString(name, SystemLanguage.English) }));
        World.Set(recipe, "type", type);
        World.Set(recipe, "ingredients", new List<Recipe.CraftItemInfo>(ingredients));
        World.Set(recipe, "resultingItems", new List<Recipe.ResutingCraftInfo> { result });
        return recipe;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.AddComponent<RectTransform>();
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    [Fact]
    public void RecipesPanelListsEveryRecipeWithItsIngredientsAndChances()
    {
        World.Fresh();
        Recipe bandage = MakeRecipe("Bandage", Recipe.RecipeType.Assembly, Info<Recipe.ResutingCraftInfo>("Items/Bandage", 1, 0.855f),
            Info<Recipe.CraftItemInfo>("Items/Cloth", 2), Info<Recipe.CraftItemInfo>("Items/Alcohol", 1));
        Recipe scrap = MakeRecipe("Scrap", Recipe.RecipeType.Disassembly, Info<Recipe.ResutingCraftInfo>("Items/Metal", 3, 0.5f),
            Info<Recipe.CraftItemInfo>("Items/Pipe", 1));
        RecipesHolder holder = World.Make<RecipesHolder>();
        World.Set(holder, "recipes", new List<Recipe> { bandage, scrap });
        holder.gameObject.SetActive(true);

        RecipeItemIcon icon = World.Make<RecipeItemIcon>("Icon prefab");
        World.Set(icon, "image", Child<Image>(icon.gameObject, "Image"));
        World.Set(icon, "probabilityPanel", Child<Image>(icon.gameObject, "Probability").rectTransform);
        World.Set(icon, "probabilityText", Child<Text>(icon.gameObject, "Percent"));
        World.Set(icon, "countText", Child<Text>(icon.gameObject, "Count"));
        RecipeItem item = World.Make<RecipeItem>("Recipe prefab");
        World.Set(item, "recipeItemText", Child<Text>(item.gameObject, "Name"));
        World.Set(item, "recipeIngredientsPanel", Child<VerticalLayoutGroup>(item.gameObject, "Ingredients").transform);
        World.Set(item, "recipeResultsPanel", Child<VerticalLayoutGroup>(item.gameObject, "Results").transform);
        World.Set(item, "iconPrefab", icon.gameObject);
        RecipesPanel panel = World.Make<RecipesPanel>();
        panel.gameObject.AddComponent<RectTransform>();
        World.Set(panel, "recipeItemPrefab", item.gameObject);
        panel.gameObject.SetActive(true);

        Host.Frames(4);

        RecipeItem[] listed = panel.GetComponentsInChildren<RecipeItem>(true);
        Assert.Equal(new[] { "Bandage", "Scrap" }, System.Array.ConvertAll(listed, x => World.Get<Text>(x, "recipeItemText").text));
        RecipeItemIcon[] ingredients = World.Get<RectTransform>(listed[0], "recipeIngredientsPanel").GetComponentsInChildren<RecipeItemIcon>(true);
        Assert.Equal(new[] { "2", "1" }, System.Array.ConvertAll(ingredients, x => World.Get<Text>(x, "countText").text));
        RecipeItemIcon result = World.Get<RectTransform>(listed[0], "recipeResultsPanel").GetComponentInChildren<RecipeItemIcon>(true);
        Assert.Equal("86%", World.Get<Text>(result, "probabilityText").text);
        RecipeItemIcon metal = World.Get<RectTransform>(listed[1], "recipeResultsPanel").GetComponentInChildren<RecipeItemIcon>(true);
        Assert.False(World.Get<RectTransform>(metal, "probabilityPanel").gameObject.activeSelf);
        Assert.Equal(240f, ((RectTransform)panel.transform).sizeDelta.y);
    }
}
