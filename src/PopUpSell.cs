/*
 * Shows a sell confirmation window when a force-sell event fires, fills its text with the money
 * amount, and holds the caller's callback until the player chooses. Confirm runs that callback and
 * then hides the window, while discard or close drop the callback. Closing the shop hides the
 * window without clearing the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpSell : BaseUIWindow
{
    [SerializeField]
    Button confirm;
    [SerializeField]
    Button discard;
    [SerializeField]
    Button close;
    [SerializeField]
    Text body;

    [SerializeField]
    RectTransform background;

    [SerializeField]
    Localization.LocalizedStringBundle sellText;

    private System.Action m_callback;

    void OnEnable()
    {
        // The handlers are attached only while this component is enabled, so sell requests and
        // shop closes are ignored while it is disabled.
        EventManager.Instance.OnTryForceSell += Enable;
        EventManager.Instance.OnCloseShop += Close;
    }

    void OnDisable()
    {
        EventManager.Instance.OnTryForceSell -= Enable;
        EventManager.Instance.OnCloseShop -= Close;
    }
    void Enable(System.Action callback, float money)
    {
        m_callback = callback;
        // The localized string acts as a format pattern, and the money amount is its first
        // argument.
        body.text = string.Format((string)sellText, money);
        this.background.gameObject.SetActive(true);
        SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();

        confirm.onClick.AddListener(OnConfirmClick);
        discard.onClick.AddListener(OnCloseClick);
        close.onClick.AddListener(OnCloseClick);
    }

    void OnConfirmClick()
    {

        if (m_callback != null)
        {
            m_callback();
        }
        this.background.gameObject.SetActive(false);
        SetActive(false);
    }

    void OnCloseClick()
    {
        if (m_callback != null)
        {
            m_callback = null;

        }
        this.background.gameObject.SetActive(false);
        SetActive(false);
    }

    public void Close()
    {
        this.background.gameObject.SetActive(false);
        SetActive(false);
    }

    public override void SetActive(bool enable)
    {
        base.SetActive(enable);
    }


}
