/*
 * Counts how many of one item the player holds and compares that with a count variable.
 * IsSatisfied validates the prefab name and count, and copies the inventory into a reusable list.
 * While a shop is open it lets the UI add shop-window items, then sums matching stacks and applies
 * the comparing type. Simple only asks whether the total is above zero, and complexity is 250.
 */
using System.Collections.Generic;
using UnityEngine;
using GalteVel;

[MenuLocation("Player/Inventory/Has item")]
public class HasItem : Condition
{
    public enum ComparingType
    {
        Simple,
        Less,
        LessOrEqual,
        Equal,
        GreaterOrEqual,
        Greater
    }

    [SerializeField] ComparingType comparingType;
    [SerializeField] ItemReference item;
    [SerializeField] IntegerVariable count;

    /// <summary>
    /// Reused between evaluations and cleared at the start of each one, so no earlier result
    /// carries over.
    /// </summary>
    private List<BaseItem> itemsToCheck = new List<BaseItem>();

    public override int Complexity => 250;

    public override bool IsSatisfied
    {
        get
        {
            // Если удалось получить имя предмета, то ищем и проверяем его в инвентаре
            if (string.IsNullOrEmpty(item.PrefabName))
            {
                Debug.LogError("Prefab name should not be empty or null ", Parent.Owner);
                return false;
            }

            // Simple never reads count, so count may stay unset in that mode only.
            if (count == null && comparingType != ComparingType.Simple)
            {
                Debug.LogError("Count should not be null while comparing type is not Simple");
                return false;
            }

            // A missing inventory or item list yields false without logging an error.
            if (Inventory.Instance == null)
            {
                return false;
            }

            if (Inventory.Instance.Items == null)
            {
                return false;
            }

            itemsToCheck.Clear();
            itemsToCheck.AddRange(Inventory.Instance.Items);

            // Если открыто окно покупок - то также проверяем и в окне покупок
            if (UIManager.Instance.ShopActive)
            {
                UIManager.Instance.FillPlayerShopItems(itemsToCheck);
            }

            // Null entries are skipped. Stacks of 2 and 3 give 5, so GreaterOrEqual with count 5
            // is true and Greater is false.
            int currentCount = 0;
            for (int i = 0; i < itemsToCheck.Count; i++)
            {
                var inventoryItem = itemsToCheck[i];
                if (inventoryItem != null && inventoryItem.PickUpPath == item.PrefabName)
                {
                    currentCount += inventoryItem.Count;
                }
            }

            switch (comparingType)
            {
                case ComparingType.Simple:
                    return currentCount > 0;
                case ComparingType.Less:
                    return currentCount < count.IntegerValue;
                case ComparingType.LessOrEqual:
                    return currentCount <= count.IntegerValue;
                case ComparingType.Equal:
                    return currentCount == count.IntegerValue;
                case ComparingType.GreaterOrEqual:
                    return currentCount >= count.IntegerValue;
                case ComparingType.Greater:
                    return currentCount > count.IntegerValue;
                default:
                    Debug.LogError("Unsupported comparing type");
                    return false;
            }
        }
    }
}
