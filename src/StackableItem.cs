/*
 * Gives inventory items a count and an identity based on IconPath alone. Two stackable items are
 * equal and hash alike when their icon paths match, whatever their type, name or count.
 */
using System;

/// <summary>
/// Abstract class for stackable objects that can be in inventory
/// </summary>
public abstract class StackableItem : BaseItem, IEquatable<StackableItem>
{
    public StackableItem() { }

    public StackableItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, int count, WearTypes wearType, WearState wearState)
        : base(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, wearType, wearState)
    {
        this.m_count = (EncryptedInteger)count;
    }

    public bool Equals(StackableItem other)
    {
        if (other == null) { return false; }
        if (Object.ReferenceEquals (this, other)) { return true; }

        if (this.IconPath.Equals (other.IconPath)) {
            return true;
        }
        else {
            return false;
        }
    }

    public override bool Equals(System.Object obj)
    {
        if (obj == null || !(obj is StackableItem) ) {
            return false;
        }

        return Equals( (StackableItem) obj);
    }

    public override int GetHashCode()
    {
        // Hashes the same field that Equals compares, so equal items share a hash in dictionaries
        // and sets. A null IconPath on this item throws here and in Equals.
        return this.IconPath.GetHashCode();
    }

}
