using System;

/// <summary>
/// One payment of a deal in the shop window: who pays is told by type (Buy: the player pays,
/// Sell: the trader pays), and the payer answers through success.
/// </summary>
public class ShopArgs : EventArgs
{
    public readonly Window.Type type;

    public readonly float price;

    public readonly Action<bool> success;

    public ShopArgs(Window.Type type, float price, Action<bool> success)
    {
        this.type = type;
        this.price = price;
        this.success = success;
    }
}
