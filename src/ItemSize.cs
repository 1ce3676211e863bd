using System;

/// <summary>
/// Size of an item icon, or a position, in inventory cells: rows and columns.
/// </summary>
[Serializable]
public struct ItemSize
{
    public int row;
    public int column;

    public static readonly ItemSize Zero = new ItemSize(0, 0);

    public ItemSize(int row, int column)
    {
        this.row = row;
        this.column = column;
    }

    public override string ToString()
    {
        return row + "x" + column;
    }
}
