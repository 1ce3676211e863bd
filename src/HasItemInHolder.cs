/*
 * Counts one item inside the ItemHolder of a referenced scene object and compares that with a
 * count variable. IsSatisfied checks the prefab name, the count, the target and its ItemHolder
 * component, then copies the holder's items into a reusable list. It sums matching stacks and
 * applies the comparing type, where Simple only asks whether the total is above zero. Complexity
 * is 200.
 */
using System.Collections.Generic;
using UnityEngine;
using GalteVel;

[MenuLocation("Items/Has item in holder")]
public class HasItemInHolder : Condition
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

    [SerializeField] SceneObjectReference target;

    /// <summary>
    /// Reused between evaluations and cleared before each copy.
    /// </summary>
    private List<BaseItem> itemsToCheck = new List<BaseItem>();

    public override int Complexity => 200;

    public override bool IsSatisfied
    {
        get
        {
            if (string.IsNullOrEmpty(item.PrefabName))
            {
                Debug.LogError("Prefab name should not be empty or null ", Parent.Owner);
                return false;
            }

            // Only Simple may leave count unset.
            if (count == null && comparingType != ComparingType.Simple)
            {
                Debug.LogError("Count should not be null while comparing type is not Simple");
                return false;
            }

            // A missing target or a missing ItemHolder logs an error and yields false.
            if(target.Object == null)
            {
                Debug.LogError("You should set your target to check items");
                return false;
            }

            var itemHolder = target.Object.GetComponent<ItemHolder>();

            if(itemHolder == null)
            {
                Debug.LogError($"Object has no item holder on it");
                return false;
            }
                

            itemsToCheck.Clear();
            itemsToCheck.AddRange(itemHolder.Items);

            int currentCount = 0;
            // The hash comparison filters entries before the string comparison. An entry matches
            // only when both agree, so PickupPathHash must come from the same string hashing of
            // the path.
            var hashCode = item.PrefabName.GetHashCode();

            for (int i = 0; i < itemsToCheck.Count; i++)
            {
                var inventoryItem = itemsToCheck[i];
                if(inventoryItem.PickupPathHash == hashCode && inventoryItem.PickUpPath == item.PrefabName)
                {
                    currentCount += inventoryItem.Count;
                }
            }

            // Example: holder stacks of 1 and 4 give 5, so Less with count 5 is false and
            // LessOrEqual is true.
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
