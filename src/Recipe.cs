using System;
using System.Collections.Generic;
using UnityEngine;
using Localization;

/// <summary>
/// A workbench recipe: the ingredients laid on the workbench and what they become. An assembly
/// recipe gives one of its results, each with its own probability; a disassembly recipe gives
/// all of them.
/// </summary>
[CreateAssetMenu(menuName = "Crafting/Recipe")]
public class Recipe : ScriptableObject
{
    public enum RecipeType
    {
        Assembly,
        Disassembly
    }

    /// <summary>
    /// An item of a recipe: the item whose pick-up path is PrefabName, Count times.
    /// </summary>
    [Serializable]
    public class CraftItemInfo
    {
        [SerializeField]
        private string prefabName;

        [SerializeField]
        private int count = 1;

        [SerializeField]
        private Sprite image;

        public string PrefabName => prefabName;

        public int Count => count;

        public Sprite Image => image;
    }

    /// <summary>
    /// A result of a recipe, with the chance (0 to 1) that assembling gives it.
    /// </summary>
    [Serializable]
    public class ResutingCraftInfo : CraftItemInfo
    {
        [SerializeField]
        private float probability = 1f;

        public float Probability => probability;
    }

    [SerializeField]
    private LocalizedStringBundle recipeName = new LocalizedStringBundle();

    [SerializeField]
    private RecipeType type;

    [SerializeField]
    private List<CraftItemInfo> ingredients = new List<CraftItemInfo>();

    [SerializeField]
    private List<ResutingCraftInfo> resultingItems = new List<ResutingCraftInfo>();

    public string RecipeName => recipeName;

    public RecipeType Type => type;

    public List<CraftItemInfo> Ingredients => ingredients;

    public List<ResutingCraftInfo> ResultingItems => resultingItems;
}
