/*
 * Crafting box that raises static open and close events and turns the items in a cell holder into
 * a recipe result. TryCreate takes the first matching recipe, or a random recipe from a random
 * failure group. It destroys the inputs, then gives the craft panel a callback that creates the
 * chosen results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Workbench : Box
{
    [SerializeField]
    private List<RecipeGroup> recipeGroups;
    [SerializeField]
    private List<RecipeGroup> failureGroups;
    [SerializeField]
    private static UnityEvent onWorkbanchOpened = new UnityEvent();
    [SerializeField]
    private static UnityEvent onWorkbanchClosed = new UnityEvent();

    public static UnityEvent OnWorkbanchOpened {
        get
        {
            return onWorkbanchOpened;
        }
    }
    public static UnityEvent OnWorkbanchClosed {
        get
        {
            return onWorkbanchClosed;
        }
    }

    /// <summary>
    /// Both events fire after the base class has closed or opened the box.
    /// </summary>
    public override void Close() {
        base.Close();
        onWorkbanchClosed.Invoke();
    }

    public override void OnUse(Player player) {
        base.OnUse(player);
        onWorkbanchOpened.Invoke();
    }

    public virtual void TryCreate(CellHolder holder, Recipe.RecipeType type) {
        Recipe recipe = null;

        // Groups are checked in list order and null entries are skipped; the first group that
        // returns a recipe wins.
        for(int i = 0; i < recipeGroups.Count; i++) {
            var group = recipeGroups[i];
            if(group == null)
            {
                continue;
            }
            recipe = group.GetRecipeFor(holder.icons, type);

            if(recipe != null) {
                break;
            }
        }
        bool isTrash = false;

        if(recipe == null) {
            if(failureGroups.Count == 0) {
                return;
            }

            var random = UnityEngine.Random.Range(0, failureGroups.Count);
            recipe = failureGroups[random].GetRandomRecipe();
            isTrash = true;
        }

        if(recipe == null) {
            Debug.LogError("Recipe not found");
            return;
        }

        int itemsCount = 0;

        // Stackable items count by stack size and others count as one, so a stack of 5 plus two
        // single items gives 7.
        foreach(var icon in holder.icons) {
            itemsCount += icon.Item.IsStackable ? icon.Item.Count : 1;
        }

        var panel = FindObjectOfType<CraftPanel>();
        if(itemsCount == 0){
            panel.ShowWarning();
            return;
        }

        // The inputs are destroyed before the panel shows, so they are gone whatever the player
        // picks.
        holder.DestroyItems();
        if(panel) {
            var allItems = SQLite.GetAllItems(false);

            panel.Show(recipe, isTrash?itemsCount:-1, (index, create)=> {
                    var items = new List<Recipe.ResutingCraftInfo>();
                    // Assembly and failure recipes yield only the result at the chosen index, and
                    // other types yield every result.
                    if(type == Recipe.RecipeType.Assembly || isTrash) {
                        items.Add(recipe.ResultingItems[index]);
                    } else
                    {
                        items.AddRange(recipe.ResultingItems);
                    }

                    if(create)
                    {
                        foreach(var item in items) {
                            // A template is matched by PickUpPath against the result's prefab name
                            // and then copied, so the entry in allItems is left as it was.
                            var realItem = allItems.Find(x => x.PickUpPath == item.PrefabName);
                            var icon = holder.CreateItem(realItem.Copy(), true);
                            if(icon.Item.IsStackable) {
                                icon.Item.Count = isTrash ? itemsCount : item.Count;
                            } else
                            {
                                // One item already exists, so this adds count minus one more; a
                                // count of 3 runs for i = 2 and 1, giving 3 in all.
                                for(int i = (isTrash ? itemsCount : item.Count) - 1; i > 0; i--) {
                                    holder.CreateItem(realItem.Copy(), true);
                                }
                            }
                        }
                    }

                    return items;
                });
        }
    }
}
