/*
 * Sums the inventory counts of every item whose pickup path matches any listed reference. The
 * total is compared with a count variable, or in Simple mode just checked for being above zero.
 * Complexity is 250.
 */
using System.Collections.Generic;
using UnityEngine;
using GalteVel;

[MenuLocation("Player/Inventory/Has any item")]
public class HasAnyItem : Condition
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
    [SerializeField] List<ItemReference> items;
    [SerializeField] IntegerVariable count;

    public override int Complexity => 250;

    public override bool IsSatisfied
    {
        get
        {
            // Each inventory item is tested against every reference, so a reference listed twice
            // counts its stack twice: a stack of 3 then adds 6.
            int currentCount = 0;
            foreach (var item in Inventory.Instance.Items)
            {
                foreach (var itemReference in items)
                {
                    if (item.PickUpPath == itemReference.PrefabName)
                    {
                        currentCount += item.Count;
                    }
                }

            }
            // Simple ignores count; every other mode reads count.IntegerValue, so count must be
            // set for them. Example: a total of 4 with count 4 is true for Equal, LessOrEqual and
            // GreaterOrEqual.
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
