/*
 * Lists every recipe from the scene's RecipesHolder as a RecipeItem row and sets its own height to
 * recipeHeight per row. Start waits one frame before finding the holder, and the resize happens
 * one frame after the rows are created. OnDisable destroys every child row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecipesPanel : MonoBehaviour {
    [SerializeField]
    private GameObject recipeItemPrefab;

    [SerializeField]
    private float recipeHeight = 120f;
    
	IEnumerator Start() {
        yield return null;
        var holder = FindObjectOfType<RecipesHolder>();
        ( transform as RectTransform ).SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, 0f );
        float height = 0f;
        for (int i = 0; i < holder.RecipesCount; i++) {
            var recipe = holder.GetRecipe(i);
            // Creates each row without a parent, then reparents it while keeping its prefab scale,
            // the same way RecipeItem handles icons.
            var item = Instantiate(recipeItemPrefab, transform.position, transform.rotation).GetComponent<RecipeItem>();
            item.Init(recipe);
            var newScale = item.transform.localScale;
            item.transform.SetParent(transform);
            item.transform.localScale = newScale;
            // Uses the fixed recipeHeight rather than a measured size: 4 recipes at 120 give 480.
            height += recipeHeight;
        }
        StartCoroutine( ChangeSize(height));
	}

    private IEnumerator ChangeSize(float size) {
        yield return null;
        ( transform as RectTransform ).SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, size );
    }

    private void OnDisable() {
        for (int i = 0; i < transform.childCount; i++) {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
