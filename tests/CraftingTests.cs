/*
 * Tests of the crafting screens, each begun with World.Fresh(). The first wires a recipes holder,
 * a recipe item prefab with its icon prefab and a recipes panel, runs four host frames and checks
 * the listed names, ingredient counts, chance text and panel height. The others call Workbench,
 * which sets up the item database, a workbench with recipe and failure groups, a cell holder, a
 * drop bag with assemble and disassemble buttons and a craft panel, and returns the cells. Each of
 * those tests then fills the groups, puts items into the cells, invokes a button's onClick and
 * checks which items the cells hold.
 */
using System.Collections.Generic;
using System.Linq;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CraftingTests
{
    /// <summary>
    /// Builds one recipe entry from a fresh T. The probability is set only when T is a
    /// ResutingCraftInfo, so an ingredient such as Info&lt;Recipe.CraftItemInfo&gt;("Items/Cloth",
    /// 2) gets just a prefab name and count, while a result gets the chance passed, or 1 when none
    /// is given.
    /// </summary>
    static T Info<T>(string prefabName, int count, float probability = 1f) where T : Recipe.CraftItemInfo, new()
    {
        var info = new T();
        World.Set(info, "prefabName", prefabName);
        World.Set(info, "count", count);
        if (info is Recipe.ResutingCraftInfo)
            World.Set(info, "probability", probability);
        return info;
    }

    /// <summary>
    /// The name is a bundle holding one English string, and the recipe always starts with exactly
    /// one result. Ingredients may be empty, as in the failure recipe of the mix test; further
    /// results are added afterwards through ResultingItems, as the disassembly test does.
    /// </summary>
    static Recipe MakeRecipe(string name, Recipe.RecipeType type, Recipe.ResutingCraftInfo result, params Recipe.CraftItemInfo[] ingredients)
    {
        Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
        World.Set(recipe, "recipeName", new LocalizedStringBundle(new[] { new LocalizedString(name, SystemLanguage.English) }));
        World.Set(recipe, "type", type);
        World.Set(recipe, "ingredients", new List<Recipe.CraftItemInfo>(ingredients));
        World.Set(recipe, "resultingItems", new List<Recipe.ResutingCraftInfo> { result });
        return recipe;
    }

    [Fact]
    public void RecipesPanelListsEveryRecipeWithItsIngredientsAndChances()
    {
        World.Fresh();
        // Its result chance of 0.855 has to appear as "86%" in the check below.
        Recipe bandage = MakeRecipe("Bandage", Recipe.RecipeType.Assembly, Info<Recipe.ResutingCraftInfo>("Items/Bandage", 1, 0.855f),
            Info<Recipe.CraftItemInfo>("Items/Cloth", 2), Info<Recipe.CraftItemInfo>("Items/Alcohol", 1));
        // A disassembly whose result has chance 0.5; the check below expects that result to hide
        // its probability panel, while Bandage's shows a percent.
        Recipe scrap = MakeRecipe("Scrap", Recipe.RecipeType.Disassembly, Info<Recipe.ResutingCraftInfo>("Items/Metal", 3, 0.5f),
            Info<Recipe.CraftItemInfo>("Items/Pipe", 1));
        RecipesHolder holder = World.Make<RecipesHolder>();
        World.Set(holder, "recipes", new List<Recipe> { bandage, scrap });
        holder.gameObject.SetActive(true);

        // The prefabs are wired by hand: the icon gets its image, probability panel and two texts,
        // and the recipe item gets its name text, its ingredient and result panels, and this icon
        // as its iconPrefab.
        RecipeItemIcon icon = World.Make<RecipeItemIcon>("Icon prefab");
        World.Set(icon, "image", World.Child<Image>(icon.gameObject, "Image"));
        World.Set(icon, "probabilityPanel", World.Child<Image>(icon.gameObject, "Probability").rectTransform);
        World.Set(icon, "probabilityText", World.Child<Text>(icon.gameObject, "Percent"));
        World.Set(icon, "countText", World.Child<Text>(icon.gameObject, "Count"));
        RecipeItem item = World.Make<RecipeItem>("Recipe prefab");
        World.Set(item, "recipeItemText", World.Child<Text>(item.gameObject, "Name"));
        World.Set(item, "recipeIngredientsPanel", World.Child<VerticalLayoutGroup>(item.gameObject, "Ingredients").transform);
        World.Set(item, "recipeResultsPanel", World.Child<VerticalLayoutGroup>(item.gameObject, "Results").transform);
        World.Set(item, "iconPrefab", icon.gameObject);
        RecipesPanel panel = World.Make<RecipesPanel>();
        // The last check casts the panel's transform to RectTransform to read sizeDelta, so the
        // panel needs one.
        panel.gameObject.AddComponent<RectTransform>();
        World.Set(panel, "recipeItemPrefab", item.gameObject);
        panel.gameObject.SetActive(true);

        Host.Frames(4);

        // The search includes inactive objects, and the names must come back in the holder's list
        // order: Bandage, then Scrap.
        RecipeItem[] listed = panel.GetComponentsInChildren<RecipeItem>(true);
        Assert.Equal(new[] { "Bandage", "Scrap" }, System.Array.ConvertAll(listed, x => World.Get<Text>(x, "recipeItemText").text));
        RecipeItemIcon[] ingredients = World.Get<RectTransform>(listed[0], "recipeIngredientsPanel").GetComponentsInChildren<RecipeItemIcon>(true);
        // Bandage's ingredient counts, in recipe order: 2 for Cloth, then 1 for Alcohol.
        Assert.Equal(new[] { "2", "1" }, System.Array.ConvertAll(ingredients, x => World.Get<Text>(x, "countText").text));
        RecipeItemIcon result = World.Get<RectTransform>(listed[0], "recipeResultsPanel").GetComponentInChildren<RecipeItemIcon>(true);
        Assert.Equal("86%", World.Get<Text>(result, "probabilityText").text);
        RecipeItemIcon metal = World.Get<RectTransform>(listed[1], "recipeResultsPanel").GetComponentInChildren<RecipeItemIcon>(true);
        Assert.False(World.Get<RectTransform>(metal, "probabilityPanel").gameObject.activeSelf);
        Assert.Equal(240f, ((RectTransform)panel.transform).sizeDelta.y);
    }

    // ---- a workbench opened in the drop bag, with its craft panel ----

    static Recipe.ResutingCraftInfo Result(string prefabName, int count) => Info<Recipe.ResutingCraftInfo>(prefabName, count, 1f);

    static RecipeGroup Group(params Recipe[] recipes)
    {
        RecipeGroup group = ScriptableObject.CreateInstance<RecipeGroup>();
        World.Set(group, "recipes", new List<Recipe>(recipes));
        return group;
    }

    /// <summary>
    /// Overload for tests that need no disassemble button; that button is discarded.
    /// </summary>
    static CellHolder Workbench(out Button assemble, out List<BaseItem> items, RecipeGroup recipes, RecipeGroup failures)
        => Workbench(out assemble, out _, out items, recipes, failures);

    /// <summary>
    /// The database file is written to World.DataPath and an ItemDatabase is added, then five
    /// frames run before SQLite reads all items, which become the list the tests pick from. The
    /// groups go to the workbench as given, and the tests fill them only after this returns. Each
    /// button gets a CanvasGroup, which Selectable.IsInteractable checks on its way up the
    /// hierarchy. The drop bag takes this workbench as m_Box, and one more frame runs once the
    /// craft panel is active.
    /// </summary>
    static CellHolder Workbench(out Button assemble, out Button disassemble, out List<BaseItem> items, RecipeGroup recipes, RecipeGroup failures)
    {
        ItemDatabaseFile.Make(World.DataPath);
        new GameObject("Item database").AddComponent<ItemDatabase>();
        Host.Frames(5);
        items = SQLite.GetAllItems(false);
        Workbench workbench = World.Make<Workbench>();
        World.Set(workbench, "recipeGroups", new List<RecipeGroup> { recipes });
        World.Set(workbench, "failureGroups", new List<RecipeGroup> { failures });
        workbench.gameObject.SetActive(true);
        CellHolder cells = World.Make<CellHolder>();
        ((RectTransform)cells.transform).sizeDelta = new Vector2(400f, 400f);
        cells.gameObject.SetActive(true);
        DropBag bag = World.Make<DropBag>();
        World.Set(bag, "takeAll", World.Child<Button>(bag.gameObject, "Take all"));
        assemble = World.Child<Button>(bag.gameObject, "Assemble");
        assemble.gameObject.AddComponent<CanvasGroup>();
        World.Set(bag, "craftButton", assemble);
        disassemble = World.Child<Button>(bag.gameObject, "Disassemble");
        disassemble.gameObject.AddComponent<CanvasGroup>();
        World.Set(bag, "disasembleButton", disassemble);
        World.Set(bag, "cellHolder", cells);
        World.Set(bag, "weight", World.Child<Text>(bag.gameObject, "Weight"));
        World.Set(bag, "m_Box", workbench);
        bag.gameObject.SetActive(true);
        CraftPanel panel = World.Make<CraftPanel>();
        GameObject view = World.Child<RectTransform>(panel.gameObject, "View").gameObject;
        World.Set(panel, "view", view);
        World.Set(panel, "titleText", World.Child<Text>(view, "Title"));
        World.Set(panel, "resultsPanel", World.Child<RectTransform>(view, "Results"));
        CraftItemIcon icon = new GameObject("Result icon prefab").AddComponent<CraftItemIcon>();
        World.Set(icon, "icon", World.Child<Image>(icon.gameObject, "Image"));
        World.Set(icon, "countText", World.Child<Text>(icon.gameObject, "Count"));
        World.Set(icon, "probabilityText", World.Child<Text>(icon.gameObject, "Chance"));
        World.Set(panel, "iconPrefab", icon);
        panel.gameObject.SetActive(true);
        Host.Frame();
        return cells;
    }

    [Fact]
    public void AssembleButtonTurnsTheIngredientsOnTheWorkbenchIntoTheRecipesResult()
    {
        World.Fresh();
        RecipeGroup recipes = Group(), failures = Group();
        CellHolder cells = Workbench(out Button assemble, out List<BaseItem> all, recipes, failures);
        // first and second are the first and last non-stackable items, and they are the same item
        // if only one exists. product is the middle entry, for example all[4] when there are 9
        // items.
        BaseItem first = all.First(x => !x.IsStackable), second = all.Last(x => !x.IsStackable), product = all[all.Count / 2];
        // This replaces the recipe list inside the group the workbench was already given, after
        // setup and before the click.
        World.Set(recipes, "recipes", new List<Recipe> { MakeRecipe("Gadget", Recipe.RecipeType.Assembly, Result(product.PickUpPath, 1),
            Info<Recipe.CraftItemInfo>(first.PickUpPath, 1), Info<Recipe.CraftItemInfo>(second.PickUpPath, 1)) });
        cells.CreateItem(first.Copy());
        cells.CreateItem(second.Copy());

        assemble.onClick.Invoke();

        // Only the product remains, so both ingredients have left the cells.
        Assert.Equal(new[] { product.PickUpPath }, cells.icons.ConvertAll(x => x.Item.PickUpPath));
        // The craft panel's title shows the name of the recipe that was made.
        Assert.Equal("Gadget", World.Get<Text>(Object.FindObjectOfType<CraftPanel>(), "titleText").text);
    }

    [Fact]
    public void MixMissingAnIngredientFailsIntoTheFailureGroupsTrash()
    {
        World.Fresh();
        RecipeGroup recipes = Group(), failures = Group();
        CellHolder cells = Workbench(out Button assemble, out List<BaseItem> all, recipes, failures);
        // trash is all[Count / 3], for example all[3] when there are 9 items.
        BaseItem first = all.First(x => !x.IsStackable), second = all.Last(x => !x.IsStackable), trash = all[all.Count / 3];
        World.Set(recipes, "recipes", new List<Recipe> { MakeRecipe("Gadget", Recipe.RecipeType.Assembly, Result(all[0].PickUpPath, 1),
            Info<Recipe.CraftItemInfo>(first.PickUpPath, 1), Info<Recipe.CraftItemInfo>(second.PickUpPath, 1)) });
        // The failure recipe has no ingredients and yields one trash item.
        World.Set(failures, "recipes", new List<Recipe> { MakeRecipe("Scrap", Recipe.RecipeType.Assembly, Result(trash.PickUpPath, 1)) });
        // Only first goes into the cells, so Gadget lacks second.
        cells.CreateItem(first.Copy());

        assemble.onClick.Invoke();

        // Assert.All passes on an empty list, so the NotEmpty check below is what shows that the
        // failure left trash behind.
        Assert.All(cells.icons, x => Assert.Equal(trash.PickUpPath, x.Item.PickUpPath));
        Assert.NotEmpty(cells.icons);
    }

    [Fact]
    public void DisassembleButtonBreaksAnItemIntoAllItsParts()
    {
        World.Fresh();
        RecipeGroup recipes = Group(), failures = Group();
        CellHolder cells = Workbench(out _, out Button disassemble, out List<BaseItem> all, recipes, failures);
        // spare is the second non-stackable item, found with ElementAt(1).
        BaseItem gadget = all.First(x => !x.IsStackable), part = all.Last(x => !x.IsStackable), spare = all.Where(x => !x.IsStackable).ElementAt(1);
        Recipe breakUp = MakeRecipe("Gadget parts", Recipe.RecipeType.Disassembly, Result(part.PickUpPath, 2), Info<Recipe.CraftItemInfo>(gadget.PickUpPath, 1));
        // A second result is appended to the list MakeRecipe built, after the entry for 2 parts.
        breakUp.ResultingItems.Add(Result(spare.PickUpPath, 1));
        World.Set(recipes, "recipes", new List<Recipe> { breakUp });
        cells.CreateItem(gadget.Copy());

        disassemble.onClick.Invoke();

        // The count of 2 gives two cells holding part, and the order follows ResultingItems: part,
        // part, then spare.
        Assert.Equal(new[] { part.PickUpPath, part.PickUpPath, spare.PickUpPath }, cells.icons.ConvertAll(x => x.Item.PickUpPath));
    }
}
