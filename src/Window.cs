using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop window: its deal and close buttons and the two sums. A deal is paid through
/// OnShopAction, which the player and the trading NPC listen to.
/// </summary>
public class Window : BaseUIWindow
{
    public enum Type
    {
        Buy,
        Sell
    }

    public static event EventHandler<ShopArgs> OnShopAction;

    [SerializeField]
    private Button dealButton;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Text buyPrice;

    [SerializeField]
    private Text sellPrice;

    protected override void Awake()
    {
        base.Awake();
        dealButton.onClick.AddListener(() => UIManager.Instance.Deal());
        closeButton.onClick.AddListener(() => UIManager.Instance.CloseShop());
    }

    public void UpdatePrices(float buy, float sell)
    {
        buyPrice.text = Mathf.RoundToInt(buy).ToString();
        sellPrice.text = Mathf.RoundToInt(sell).ToString();
    }

    /// <summary>
    /// Asks the listeners to pay price; true when one of them did.
    /// </summary>
    public static bool Pay(object sender, Type type, float price)
    {
        bool paid = false;
        if (OnShopAction != null)
        {
            OnShopAction(sender, new ShopArgs(type, price, result => paid |= result));
        }
        return paid;
    }
}
