using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Localization;

/// <summary>
/// Shows what came out of the workbench. Assembling gives one result, picked by the results'
/// probabilities; when the roll passes every result the craft fails and nothing is made.
/// Disassembling and failed mixes (count given) always give their items.
/// </summary>
public class CraftPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject view;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private RectTransform resultsPanel;

    [SerializeField]
    private CraftItemIcon iconPrefab;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private LocalizedStringBundle failedText = new LocalizedStringBundle();

    [SerializeField]
    private LocalizedStringBundle warningText = new LocalizedStringBundle();

    private void Awake()
    {
        if (closeButton)
        {
            closeButton.onClick.AddListener(() => view.SetActive(false));
        }
    }

    /// <summary>
    /// craft(index, create) gives the items of the chosen result and makes them when create is
    /// true. count, unless -1, is the number of each item made, shown instead of the recipe's.
    /// </summary>
    public void Show(Recipe recipe, int count, Func<int, bool, List<Recipe.ResutingCraftInfo>> craft)
    {
        int index = 0;
        bool create = true;
        bool isAssembly = recipe.Type == Recipe.RecipeType.Assembly && count == -1;
        if (isAssembly)
        {
            float roll = UnityEngine.Random.value;
            float sum = 0f;
            create = false;
            for (int i = 0; i < recipe.ResultingItems.Count; i++)
            {
                sum += recipe.ResultingItems[i].Probability;
                if (roll < sum)
                {
                    index = i;
                    create = true;
                    break;
                }
            }
        }
        else if (count != -1)
        {
            index = UnityEngine.Random.Range(0, recipe.ResultingItems.Count);
        }

        List<Recipe.ResutingCraftInfo> items = craft(index, create);

        Clear();
        view.SetActive(true);
        titleText.text = create ? recipe.RecipeName : (string)failedText;
        foreach (Recipe.ResutingCraftInfo item in items)
        {
            CraftItemIcon icon = Instantiate(iconPrefab, resultsPanel);
            icon.Icon.sprite = item.Image;
            icon.CountText.text = (count != -1 ? count : item.Count).ToString();
            icon.ProbabilityText.text = isAssembly ? (int)Mathf.Round(item.Probability * 100) + "%" : string.Empty;
        }
    }

    /// <summary>
    /// Tells the player that nothing lies on the workbench.
    /// </summary>
    public void ShowWarning()
    {
        Clear();
        view.SetActive(true);
        titleText.text = warningText;
    }

    private void Clear()
    {
        for (int i = 0; i < resultsPanel.childCount; i++)
        {
            Destroy(resultsPanel.GetChild(i).gameObject);
        }
    }
}
