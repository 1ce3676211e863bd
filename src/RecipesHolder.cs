using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The recipes the player can look up in the recipes panel.
/// </summary>
public class RecipesHolder : MonoBehaviour
{
    [SerializeField]
    private List<Recipe> recipes = new List<Recipe>();

    public int RecipesCount => recipes.Count;

    public Recipe GetRecipe(int index)
    {
        return recipes[index];
    }
}
