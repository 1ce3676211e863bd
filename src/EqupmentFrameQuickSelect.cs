/*
 * Shows one quick-select slot: it copies a held item's sprite and count onto several images and
 * counter widgets, and uses the item on a click or on a matching slot-button event. SetIcon
 * subscribes to the item's count changes and RemoveIcon unsubscribes. When the count reaches zero,
 * or DropBag's OnGetItem or Inventory's OnDropItem reports the slot's item, the slot clears itself
 * and raises OnEmpty so the owner can adjust its count. The Lock state blocks pointer clicks only.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EqupmentFrameQuickSelect : EqupmentFrame
{
    [SerializeField]
    private Image[] image;
    [SerializeField]
    private Counter[] counter;
    [SerializeField]
    private EventTrigger useTrigger;
    [SerializeField]
    private EventTrigger showActionsTrigger;
    /// <summary>
    /// Slot number compared with OnUseSlot events; the default -1 never equals a non-negative slot
    /// number.
    /// </summary>
    [SerializeField]
    private int m_index = -1;
    private STATE m_state;

    public STATE State
    {
        get
        {
            return this.m_state;
        }
        set
        {
            m_state = value;
        }
    }

    /// <summary>
    /// Raised only when the slot empties itself, never by the public RemoveIcon.
    /// </summary>
    public Action OnEmpty;
    
    public enum STATE
    {
        None = 0,
        Lock = 1
    }

    /// <summary>
    /// Subscriptions follow the enable state, so a disabled slot ignores drops and slot buttons.
    /// </summary>
    private void OnEnable()
    {
        Singleton<DropBag>.Instance.OnGetItem += RemoveIcon;
        Inventory.OnDropItem += RemoveIcon;
        EventManager.Instance.OnUseSlot += UseItemByButton;
    }

    private void OnDisable()
    {
        Singleton<DropBag>.Instance.OnGetItem -= RemoveIcon;
        Inventory.OnDropItem -= RemoveIcon;
        EventManager.Instance.OnUseSlot -= UseItemByButton;
    }

    private void Start()
    {
        // Click handlers are added at run time, one for use and one for the action menu, each on
        // its own trigger.
        EventTrigger.TriggerEvent useEvent = new EventTrigger.TriggerEvent();
        useEvent.AddListener(this.UseItemByClick);
        EventTrigger.Entry useEntry = new EventTrigger.Entry();
        useEntry.eventID = EventTriggerType.PointerClick;
        useEntry.callback = useEvent;
        this.useTrigger.triggers.Add(useEntry);
        EventTrigger.TriggerEvent actionsEvent = new EventTrigger.TriggerEvent();
        actionsEvent.AddListener(this.ShowAction);
        EventTrigger.Entry actionsEntry = new EventTrigger.Entry();
        actionsEntry.eventID = EventTriggerType.PointerClick;
        actionsEntry.callback = actionsEvent;
        this.showActionsTrigger.triggers.Add(actionsEntry);
        // Images and counters start hidden, and counter backgrounds stay off until SetText turns
        // them on.
        this.SetActive(false);
        foreach (Counter counter in this.counter)
            counter.HideBackground();
    }

    private void RemoveIcon(BaseItem item)
    {
        if (this.IconItem != null && this.IconItem.Item == item)
        {
            this.RemoveIcon();
            if (this.OnEmpty != null)
                this.OnEmpty();
        }
    }

    public override void SetIcon(IconItem item)
    {
        this.IconItem = item;
        this.SetActive(true);
        string str = item.Item.Count.ToString();
        for (int index = 0; index < this.image.Length; ++index)
            this.image[index].sprite = item.Image.sprite;
        for (int index = 0; index < this.counter.Length; ++index)
            this.counter[index].SetText(str);
        item.Item.OnUpdateCount += this.UpdateFrame;
        this.Full = true;
    }

    /// <summary>
    /// Expects a held IconItem, because it unsubscribes from that item's count event.
    /// </summary>
    public override void RemoveIcon()
    {
        this.SetActive(false);
        this.IconItem.Item.OnUpdateCount -= this.UpdateFrame;
        this.IconItem = null;
        this.Full = false;
    }

    /// <summary>
    /// A positive count refreshes every counter; zero or less clears the slot and raises OnEmpty.
    /// </summary>
    private void UpdateFrame(int count)
    {
        if (count > 0)
        {
            string str = count.ToString();
            for (int index = 0; index < this.counter.Length; ++index)
                this.counter[index].SetText(str);
        }
        else
        {
            this.SetActive(false);
            this.IconItem = null;
            this.Full = false;
            if (this.OnEmpty != null)
                this.OnEmpty();
        }
    }

    private void SetActive(bool enable)
    {
        for (int index = 0; index < this.image.Length; ++index)
        {
            // Writes enabled only when it differs from the wanted state.
            if (this.image[index].enabled ^ enable)
                this.image[index].enabled = enable;
        }
        for (int index = 0; index < this.counter.Length; ++index)
        {
            if (this.counter[index].Enabled ^ enable)
                this.counter[index].Enabled = enable;
        }
    }

    /// <summary>
    /// Ignores the Lock state, unlike the click handlers; the slot must hold an item and m_index
    /// must equal the event's index.
    /// </summary>
    private void UseItemByButton(int index)
    {
        if (this.m_index != index || !this.IconItem)
            return;
        UsedItem usedItem = this.IconItem.Item as UsedItem;
        if(usedItem!=null)
            usedItem.UseItem();
    }

    private void UseItemByClick(BaseEventData data)
    {
        if (m_state == STATE.Lock) return;
        if (this.IconItem != null)
        {
            UsedItem usedItem = this.IconItem.Item as UsedItem;
            if (usedItem != null)
            {
                usedItem.UseItem();
            }
        }
    }

    private void ShowAction(BaseEventData data)
    {
        if (m_state == STATE.Lock) return;
        // Passes the held IconItem as it is, so an empty slot passes null.
        Singleton<UIManager>.Instance.OnItemInEqupmentFrameClick(this.IconItem);
    }

    [Serializable]
    private class Counter
    {
        [SerializeField]
        private Text text;
        [SerializeField]
        private Image background;

        /// <summary>
        /// Turning text off also hides the background, while turning it on leaves the background
        /// off until SetText runs.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.text.enabled;
            }
            set
            {
                this.text.enabled = value;
                if (value)
                    return;
                this.HideBackground();
            }
        }

        public void HideBackground()
        {
            if (this.background == null || !this.background.enabled)
                return;
            this.background.enabled = false;
        }

        public void SetText(string data)
        {
            if (this.background != null && !this.background.enabled)
                this.background.enabled = true;
            this.text.text = data;
        }
    }
}
