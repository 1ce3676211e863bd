/*
 * Shows a localized not-enough-money message when EventManager asks for it, and hides it on
 * confirm, on close or when the shop closes.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class PopUpNotification : BaseUIWindow
{
    [SerializeField] private Button confirm, close;

    [SerializeField] private Text body;

    [SerializeField]
    private LocalizedStringBundle notEnoughMoneyString;

    public override void SetActive(bool enable)
    {
        base.SetActive(enable);
    }

    void OnEnable()
    {
        EventManager.Instance.OnShowNotEnoughMoneyMessage += ShowMessage;
        EventManager.Instance.OnCloseShop += Close;
    }

    void OnDisable()
    {
        EventManager.Instance.OnShowNotEnoughMoneyMessage -= ShowMessage;
        EventManager.Instance.OnCloseShop -= Close;
    }
    
    void ShowMessage()
    {
        body.text = notEnoughMoneyString;
        SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();
        confirm.onClick.AddListener(Close);
        close.onClick.AddListener(Close);
    }

    /// <summary>
    /// Returns early while the GameObject is inactive in the hierarchy, so the click sound plays
    /// only for an active popup.
    /// </summary>
    void Close()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        AudioManager.Instance.PlaySound("howManyPopUp_onOkClick");
        SetActive(false);
    }
}
