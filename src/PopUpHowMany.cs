/*
 * Lets the player choose an amount of an item with a slider, then confirm, take all or cancel.
 * Open stores the response and the optional callbacks, sets the range to 1..maxValue and shows the
 * popup with its background. Confirm reports the rounded slider value and resets the slider, while
 * close discards the response.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpHowMany : BaseUIWindow
{
    /// <summary>
    /// Item is item with clicked icon item on which Popup was shown.
    /// Count is the count you want in the picker.
    /// </summary>
    public delegate void Response(IconItem item, int count);

    [SerializeField] private Slider m_slider;

    [SerializeField] private Text countLabel;
  
    [SerializeField] private Button confirmButton;

    [SerializeField] private Button selectAllButton;
    
    [SerializeField] private Button closeButton;

    [SerializeField] private RectTransform background;

    private IconItem curItem;

    private Response action;

    private System.Action OnAnyButtonClick;
    
    private System.Action AllItemsMoved;

    protected override void Awake()
    {
        base.Awake();
        m_slider.onValueChanged.AddListener(UpdateTextCount);
        confirmButton.onClick.AddListener(OnConfirmClick);
        selectAllButton.onClick.AddListener(OnTakeAllClick);
        closeButton.onClick.AddListener(OnCloseClick);
        background.gameObject.SetActive(false);
    }

    void UpdateTextCount(float n_value)
    {
        countLabel.text = Mathf.RoundToInt(n_value).ToString();
    }

    /// <summary>
    /// Runs in order: the click callback first, then AllItemsMoved when the amount equals the
    /// item's full Count (not maxValue), then the response for any positive amount. With Count 7,
    /// maxValue 7 and Take All pressed, the amount is 7, so both AllItemsMoved and the response
    /// fire.
    /// </summary>
    void OnConfirmClick()
    {
        if (OnAnyButtonClick != null)
        {
            OnAnyButtonClick();
        }
        int count = Mathf.RoundToInt(m_slider.value);
        if (count == curItem.Item.Count && AllItemsMoved != null)
        {
            AllItemsMoved();
        }
        if (count > 0 && action != null)
        {
            action(curItem, count);
        }

        m_slider.value = m_slider.minValue;
        count = (int)m_slider.minValue;
        SetActive(false);
        background.gameObject.SetActive(false);
    }

    void OnTakeAllClick()
    {
        m_slider.value = m_slider.maxValue;
    }

    /// <summary>
    /// Unlike confirm, this clears action, so a later confirm cannot call the old response before
    /// the next Open sets a new one.
    /// </summary>
    void OnCloseClick()
    {
        SetActive(false);
        m_slider.value = 1f;
        action = null;
        background.gameObject.SetActive(false);
        if (OnAnyButtonClick != null)
        {
            OnAnyButtonClick();
        }
    }

    public void Open(Response action, IconItem item, int maxValue, System.Action clickCallback = null, System.Action allItemsMoved = null)
    {
        this.action = action;
        OnAnyButtonClick = clickCallback;
        AllItemsMoved = allItemsMoved;
        m_slider.maxValue = maxValue;
        m_slider.minValue = 1;
        m_slider.value = 1;
        curItem = item;
        background.gameObject.SetActive(true);
        SetActive(true);
    }

    public void Close()
    {
        OnCloseClick();
    }

    public override void SetActive(bool enable)
    {
        base.SetActive(enable);
    }
}
