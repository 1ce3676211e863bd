/*
 * Builds one recipe row. It sets the name, spawns an icon for each ingredient and each resulting
 * item into their panels, then lays each panel out horizontally. Every icon is told whether the
 * recipe is an assembly; result icons also receive the previous result, and the first receives
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecipeItem : MonoBehaviour {
    [SerializeField]
    private Text recipeItemText;

    [SerializeField]
    private RectTransform recipeIngredientsPanel;
    [SerializeField]
    private RectTransform recipeResultsPanel;

    [SerializeField]
    private GameObject iconPrefab;

    public void Init(Recipe recipe) {
        recipeItemText.text = recipe.RecipeName;

        for (int i = 0; i < recipe.Ingredients.Count; i++) {
            // Icons are created without a parent and reparented afterwards. Saving and restoring
            // the local scale stops SetParent, which keeps world scale, from changing the prefab's
            // scale.
            RecipeItemIcon icon = Instantiate(iconPrefab, transform.position, transform.rotation).GetComponent<RecipeItemIcon>();
            icon.Init(recipe.Ingredients[i], recipe.Type == Recipe.RecipeType.Assembly, null);
            var newScale = icon.transform.localScale;
            icon.transform.SetParent(recipeIngredientsPanel);
            icon.transform.localScale = newScale;
        }

        // Runs the horizontal layout now instead of waiting for the next layout pass.
        recipeIngredientsPanel.GetComponent<LayoutGroup>().SetLayoutHorizontal();

        for (int i = 0; i < recipe.ResultingItems.Count; i++) {
            RecipeItemIcon icon = Instantiate(iconPrefab, transform.position, transform.rotation).GetComponent<RecipeItemIcon>();
            icon.Init(recipe.ResultingItems[i], recipe.Type == Recipe.RecipeType.Assembly, i == 0 ? null : recipe.ResultingItems[i - 1]);
            var newScale = icon.transform.localScale;
            icon.transform.SetParent(recipeResultsPanel);
            icon.transform.localScale = newScale;
        }

        recipeResultsPanel.GetComponent<LayoutGroup>().SetLayoutHorizontal();
    }

}
