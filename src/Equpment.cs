/*
 * Runs the equipment screen, a CanvasGroup panel whose body, armor and quick-select frames hold
 * item icons. Awake collects the frames from three holders and subscribes to EventManager. AddItem
 * puts a new item on into a free frame, CreateItem puts an already-worn item back into its frame,
 * and RemoveItem, DropItem and RemoveWeapon take icons out. Each placement or removal raises one
 * of four events for listeners. quickSelectItemCounter counts filled quick-select slots alongside
 * the frames' OnEmpty callbacks, and opening or closing goes through SetActive, which does nothing
 * while canBeOpened is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class Equpment : Singleton<Equpment>
{
    /// <summary>
    /// Cached half-second wait, built once by ClearDelay so every unload request reuses the same
    /// object.
    /// </summary>
    private WaitForSeconds clearDelay;
    /// <summary>
    /// Handle of the pending unload coroutine; while it is non-null a request is already waiting,
    /// so further requests are merged into it.
    /// </summary>
    private Coroutine clearCoroutine;
    [SerializeField]
    private WearState holderWear;
    [SerializeField]
    private Button exitButton;
    [SerializeField]
    private ArmorFeatureView[] armorFeatureView;
    [SerializeField]
    private Text armorText;
    [SerializeField]
    private RectTransform bodyHolder;
    [SerializeField]
    private RectTransform armorItemsHolder;
    [SerializeField]
    private RectTransform quickSelectHolder;
    private List<EqupmentFrame> bodyFrame;
    private EqupmentFrameQuickSelect[] quickSelectFrame;
    /// <summary>
    /// Number of filled quick-select slots. AddItem and CreateItem raise it, and
    /// RemoveQuickSelectItem and both UpdateQuickSelect overloads lower it, one of them through a
    /// frame's OnEmpty when the frame empties itself.
    /// </summary>
    private int quickSelectItemCounter;
    private CanvasGroup view;
    /// <summary>
    /// Cleared while inventory access is off and reset on level reload; while it is false SetActive
    /// neither opens nor closes the panel.
    /// </summary>
    private bool canBeOpened = true;
    /// <summary>
    /// Callback held between RemoveItem on a weapon and the later RemoveWeapon call that actually
    /// clears the frame.
    /// </summary>
    private Action OnWeaponTakeOffDone;

    private WaitForSeconds ClearDelay
    {
        get
        {
            if (clearDelay == null)
                clearDelay = new WaitForSeconds(0.5f);
            return this.clearDelay;
        }
    }

    /// <summary>
    /// Follows interactable, not alpha, so the panel still counts as active while SetVisible has
    /// hidden it for a preview.
    /// </summary>
    public bool isActive
    {
        get
        {
            return this.view.interactable;
        }
    }

    /// <summary>
    /// Free slots are the slot count minus the filled count; with 4 slots and 4 items, 4 - 4 = 0
    /// and this is false.
    /// </summary>
    public bool CanPutOnQuickSelect
    {
        get
        {
            return this.quickSelectFrame.Length - this.quickSelectItemCounter > 0;
        }
    }

    public event EventManager.IconAction OnCreateItem;

    public event EventManager.IconWearAction OnWearItem;

    public event EventManager.IconWearAction OnTakeOffItem;

    public event EventManager.IconAction OnDropItem;

    /// <summary>
    /// Sums TotalWeight over the items in the frames gathered from bodyHolder and armorItemsHolder;
    /// quickSelectFrame is not part of this sum.
    /// </summary>
    public float Weight
    {
        get
        {
            float totalWeight = 0f;
            foreach (EqupmentFrame frame in bodyFrame)
            {
                if (frame.IconItem != null)
                    totalWeight += frame.IconItem.Item.TotalWeight;
            }
            return totalWeight;
        }
    }

    public void TakeOffItem(IconItem item, bool playSound = true)
    {
        this.SendTakeOffItem(item, playSound);
    }

    private void SendCreateItem(IconItem item)
    {
        if (this.OnCreateItem != null)
            this.OnCreateItem(item);
    }

    private void SendWearItem(IconItem item, bool playSound)
    {
        if (this.OnWearItem == null)
            return;
        this.OnWearItem(item, playSound);
    }

    private void SendTakeOffItem(IconItem item, bool playSound)
    {
        if (this.OnTakeOffItem == null)
            return;
        this.OnTakeOffItem(item, playSound);
    }

    private void SendDropItem(IconItem item)
    {
        if (this.OnDropItem == null)
            return;
        this.OnDropItem(item);
    }

    protected override void Awake()
    {
        base.Awake();
        this.view = GetComponent<CanvasGroup>();
        // Body and armor frames share one list, so GetFreeFrame, GetFrame and RemoveBodyItem
        // search both in child order and the first match wins.
        bodyFrame = new List<EqupmentFrame>(bodyHolder.GetComponentsInChildren<EqupmentFrame>());
        bodyFrame.AddRange(armorItemsHolder.GetComponentsInChildren<EqupmentFrame>());
        quickSelectFrame = quickSelectHolder.GetComponentsInChildren<EqupmentFrameQuickSelect>();
        for (int index = 0; index < quickSelectFrame.Length; ++index)
        {
            // Each slot reports when it empties itself, so the filled-slot counter stays in step.
            quickSelectFrame[index].OnEmpty = UpdateQuickSelect;
        }
        exitButton.onClick.AddListener(OnExitButtonClick);
        EventManager.Instance.OnPropertiesPopupStateChanged += OnPropertyesWindowStateChanged;
        EventManager.Instance.OnInventoryAccessStateChanged += OnInventoryAccessStateChanged;
        EventManager.Instance.OnLevelReloadEnd += this.OnLevelReloaded;
        EventManager.Instance.OnPreviewStateChanged += OnPreviewStateChanged;
    }

    private void OnPropertyesWindowStateChanged(bool state) { exitButton.interactable = !state; }

    /// <summary>
    /// If the scene starts with the panel interactable, this closes it; canBeOpened is still true
    /// at this point, so SetActive is not blocked.
    /// </summary>
    private void Start()
    {
        if (!this.isActive)
            return;
        this.SetActive(false);
    }

    private void OnLevelReloaded()
    {
        this.canBeOpened = true;
    }

    /// <summary>
    /// Merges a burst of calls into one Resources.UnloadUnusedAssets run half a second after the
    /// first call; calls made during the wait are ignored.
    /// </summary>
    private void UnloadAssets(IconItem item, bool playSound)
    {
        if (this.clearCoroutine != null)
            return;
        this.clearCoroutine = StartCoroutine(DoUnloadAssets());
    }

    private IEnumerator DoUnloadAssets()
    {
        yield return this.ClearDelay;
        Resources.UnloadUnusedAssets();
        // Cleared only after the unload, so the next request can start a fresh delay.
        clearCoroutine = null;
    }

    /// <summary>
    /// While the panel is active this only changes alpha, leaving raycasts and interactable as they
    /// are, so isActive stays true.
    /// </summary>
    private void OnPreviewStateChanged(bool state)
    {
        if (!isActive)
            return;
        SetVisible(!state);
    }

    private void OnDestroy()
    {
        if (EventManager.Instance == null)
            return;
        EventManager.Instance.OnPropertiesPopupStateChanged -= OnPropertyesWindowStateChanged;
        EventManager.Instance.OnInventoryAccessStateChanged -= OnInventoryAccessStateChanged;
        EventManager.Instance.OnLevelReloadEnd -= OnLevelReloaded;
        EventManager.Instance.OnPreviewStateChanged -= OnPreviewStateChanged;
    }

    private void OnInventoryAccessStateChanged(bool newState)
    {
        canBeOpened = newState;
    }

    /// <summary>
    /// Alpha, raycast blocking, interactable and the child Canvas and GraphicRaycaster all switch
    /// together; when canBeOpened is false the call does nothing, even when closing.
    /// </summary>
    public void SetActive(bool enable)
    {
        if (!this.canBeOpened)
            return;
        this.view.alpha = !enable ? 0.0f : 1f;
        this.view.blocksRaycasts = enable;
        this.view.interactable = enable;
        this.SetState(enable);
    }

    public void SetVisible(bool enable)
    {
        this.view.alpha = enable ? 1f : 0.0f;
    }

    private void OnExitButtonClick()
    {
        Singleton<UIManager>.Instance.OnEqupmentExitClick();
    }

    /// <summary>
    /// Keeps the upper 16 bits of the flags and shifts them right by 15, so bit 16 lands on bit 1:
    /// a value of 65536 gives 2. The shift is arithmetic, so a set sign bit carries into the
    /// result.
    /// </summary>
    public static WearTypes GetUnweared(WearTypes type)
    {
        return (WearTypes)(((int)type & -65536) >> 15);
    }

    /// <summary>
    /// Puts back an item that is already worn without calling MarkWeared, and raises OnCreateItem
    /// instead of OnWearItem. A non-zero GetUnweared result needs a free frame whose WearType
    /// equals it exactly. A zero result lets any free frame that shares a flag with the item's
    /// WearType be used.
    /// </summary>
    public void CreateItem(IconItem icon)
    {
        WearTypes unweared = Equpment.GetUnweared(icon.Item.WearType);
        if ((icon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
        {
            // The stored currentSlot picks the slot directly, so it must be a valid index into
            // quickSelectFrame.
            UsedItem usedItem = (UsedItem)icon.Item;
            icon.Item.wearState = this.holderWear;
            this.quickSelectFrame[usedItem.currentSlot].SetIcon(icon);
            this.SendCreateItem(icon);
            ++this.quickSelectItemCounter;
        }
        else if ((icon.Item.WearType & (WearTypes.LeftHand | WearTypes.RightHand | WearTypes.AdditionalWeapon)) != WearTypes.None)
        {
            WeaponItem weaponItem = (WeaponItem)icon.Item;
            EqupmentFrame frame = null;
            frame = unweared != WearTypes.None ? this.GetFrame(unweared) : this.GetFreeFrame(weaponItem.WearType, WearTypes.None);
            if (frame == null)
                return;
            icon.Item.wearState = this.holderWear;
            // Hand frames get the icon turned by -90 degrees; only a frame whose type is exactly
            // AdditionalWeapon keeps it upright.
            this.SetWeaponImage(icon, frame, frame.WearType != WearTypes.AdditionalWeapon ? -90f : 0.0f);
            frame.SetIcon(icon);
            this.SendCreateItem(icon);
        }
        else
        {
            // Items carrying none of these armor or slot flags are not placed and raise no event.
            if ((icon.Item.WearType & (WearTypes.Head | WearTypes.Body | WearTypes.Legs |
                WearTypes.ArmorSlot | WearTypes.FastWeapon | WearTypes.TechnicalSlotA |
                WearTypes.TechnicalSlotB)) == WearTypes.None)
                return;

            EqupmentFrame frame = null;
            frame = unweared != WearTypes.None ? this.GetFrame(unweared) : this.GetFreeFrame(icon.Item.WearType, WearTypes.None);
            if (frame == null)
                return;
            icon.Item.wearState = this.holderWear;
            // As in the weapon branch, an armour item with no matching free frame is not
            // restored.
            this.SetItemImage(icon, frame);
            frame.SetIcon(icon);
            this.SendCreateItem(icon);
        }
    }

    /// <summary>
    /// Searches twice, first for a free frame sharing a flag with prefered, then with mask. For
    /// example, mask LeftHand|RightHand with prefered RightHand returns the first free right-hand
    /// frame, or else the first free frame of either hand. It returns null if every match is Full.
    /// </summary>
    public EqupmentFrame GetFreeFrame(WearTypes mask, WearTypes prefered = WearTypes.None)
    {
        EqupmentFrame frame = null;
        if (prefered != WearTypes.None)
            frame = this.bodyFrame.Find(x => ((x.WearType & prefered) != WearTypes.None) && !x.Full);
        // Uses Unity's object test, so a destroyed frame counts as not found.
        if (frame)
            return frame;
        return this.bodyFrame.Find(x => ((x.WearType & mask) != WearTypes.None) && !x.Full);
    }

    /// <summary>
    /// Needs an exact flag match, unlike GetFreeFrame, so a frame that carries extra flags is
    /// skipped.
    /// </summary>
    public EqupmentFrame GetFrame(WearTypes type)
    {
        return this.bodyFrame.Find(x => x.WearType == type && !x.Full);
    }

    /// <summary>
    /// Puts on a new item, testing quick-select, additional-weapon, hand and armor in that order,
    /// so an item flagged for several goes to the first that matches. preferedSlot is used only by
    /// the hand and armor branches. When no free frame exists, nothing is placed and no event is
    /// raised.
    /// </summary>
    public void AddItem(IconItem icon, bool playSound = true, WearTypes preferedSlot = WearTypes.None)
    {
        if ((icon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
        {
            // The item is marked worn before the slot search runs.
            icon.Item.MarkWeared(WearTypes.QuickSelect);
            UsedItem usedItem = (UsedItem)icon.Item;
            // The first non-Full slot is taken and its index stored in currentSlot, which
            // CreateItem later reads back.
            for (int index = 0; index < this.quickSelectFrame.Length; ++index)
            {
                if (!this.quickSelectFrame[index].Full)
                {
                    usedItem.currentSlot = index;
                    Debug.Log(usedItem + " slot: " + index);
                    icon.Item.wearState = this.holderWear;
                    this.quickSelectFrame[index].SetIcon(icon);
                    this.SendWearItem(icon, playSound);
                    ++this.quickSelectItemCounter;
                    break;
                }
            }
        }
        else if ((icon.Item.WearType & WearTypes.AdditionalWeapon) != WearTypes.None)
        {
            EqupmentFrame freeFrame = this.GetFreeFrame(WearTypes.AdditionalWeapon, WearTypes.None);
            if (!freeFrame)
                return;
            icon.Item.MarkWeared(freeFrame.WearType);
            icon.Item.wearState = this.holderWear;
            this.SetWeaponImage(icon, freeFrame, 0.0f);
            freeFrame.SetIcon(icon);
            this.SendWearItem(icon, playSound);
        }
        else if ((icon.Item.WearType & (WearTypes.LeftHand | WearTypes.RightHand)) != WearTypes.None)
        {
            // An item flagged for both hands goes to the preferred hand if that one is free,
            // otherwise to the first free hand frame.
            EqupmentFrame freeFrame = this.GetFreeFrame(icon.Item.WearType, preferedSlot);
            if (!freeFrame)
                return;
            icon.Item.wearState = this.holderWear;
            // MarkWeared receives the frame's type rather than the item's mask, so the item
            // records the one slot it actually took.
            icon.Item.MarkWeared(freeFrame.WearType);
            this.SetWeaponImage(icon, freeFrame, -90f);
            freeFrame.SetIcon(icon);
            this.SendWearItem(icon, playSound);
        }
        else
        {
            if ((icon.Item.WearType & (WearTypes.Head | WearTypes.Body | WearTypes.Legs |
                WearTypes.ArmorSlot | WearTypes.FastWeapon | WearTypes.TechnicalSlotA |
                WearTypes.TechnicalSlotB)) == WearTypes.None)
                return;
            EqupmentFrame freeFrame = this.GetFreeFrame(icon.Item.WearType, preferedSlot);
            if (!freeFrame)
                return;
            icon.Item.wearState = this.holderWear;
            icon.Item.MarkWeared(freeFrame.WearType);
            this.SetItemImage(icon, freeFrame);
            freeFrame.SetIcon(icon);
            this.SendWearItem(icon, playSound);
        }
    }

    private void SetState(bool enable)
    {
        // Both child lookups include inactive objects, and a missing Canvas or GraphicRaycaster is
        // skipped.
        Canvas canvas = this.GetComponentInChildren<Canvas>(true);
        if (canvas)
            canvas.enabled = enable;
        GraphicRaycaster raycaster = this.GetComponentInChildren<GraphicRaycaster>(true);
        if (!raycaster)
            return;
        raycaster.enabled = enable;
    }

    private void SetWeaponImage(IconItem icon, EqupmentFrame frame, float rotation)
    {
        icon.transform.SetParent(frame.transform, false);
        RectTransform transform = icon.transform as RectTransform;
        transform.anchorMax = transform.anchorMin = new Vector2(0.5f, 0.5f);
        transform.offsetMin = transform.offsetMax = Vector2.zero;
        RectTransform frameRect = frame.transform as RectTransform;
        // Width and height are swapped so that a -90 degree turn fills the frame: a 200 by 80
        // frame gives an 80 by 200 icon that shows 200 wide once turned. Abs handles a negative
        // sizeDelta from stretched frame anchors.
        transform.sizeDelta = new Vector2(Mathf.Abs(frameRect.sizeDelta.y), Mathf.Abs(frameRect.sizeDelta.x));
        transform.localEulerAngles = new Vector3(0.0f, 0.0f, rotation);
    }

    /// <summary>
    /// Stretches the icon over the frame's whole rect with zero offsets.
    /// </summary>
    private void SetItemImage(IconItem item, EqupmentFrame frame)
    {
        item.transform.SetParent(frame.transform, false);
        RectTransform transform = item.transform as RectTransform;
        transform.anchorMin = Vector2.zero;
        transform.anchorMax = Vector2.one;
        Vector2 vector2 = transform.offsetMin = transform.sizeDelta = Vector2.zero;
        transform.offsetMax = vector2;
    }

    /// <summary>
    /// Quick-select and body items are cleared at once, and the callback runs right after
    /// OnTakeOffItem. A weapon is only announced: its frame stays filled until RemoveWeapon is
    /// called, and that call runs the stored callback.
    /// </summary>
    public void RemoveItem(IconItem icon, Action callback = null, bool playSound = true)
    {
        if ((icon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
        {
            RemoveQuickSelectItem(icon);
            SendTakeOffItem(icon, playSound);
            if (callback != null)
                callback();
        }
        else if (icon.Item is WeaponItem)
        {
            // Only one pending callback is kept, so a second weapon removal before RemoveWeapon
            // replaces it.
            OnWeaponTakeOffDone = callback;
            SendTakeOffItem(icon, playSound);
        }
        else
        {
            RemoveBodyItem(icon);
            SendTakeOffItem(icon, playSound);
            if (callback != null)
                callback();
        }
    }

    /// <summary>
    /// Second half of a weapon take-off started by RemoveItem: it clears the frame, then runs the
    /// callback that call stored.
    /// </summary>
    public void RemoveWeapon(IconItem icon)
    {
        RemoveBodyItem(icon);
        if (OnWeaponTakeOffDone != null)
            OnWeaponTakeOffDone();
    }

    private void RemoveBodyItem(IconItem icon)
    {
        for (int index = 0; index < bodyFrame.Count; ++index)
        {
            // Matches on the item the frame holds, not on the icon object, and clears only the
            // first frame found.
            if (bodyFrame[index].Full && bodyFrame[index].IconItem.Item == icon.Item)
            {
                // SetWeaponImage turned weapon icons, so their rotation is reset before the icon
                // leaves the frame.
                if (icon && (icon.Item.WearType &
                    (WearTypes.LeftHand | WearTypes.RightHand | WearTypes.AdditionalWeapon)) != WearTypes.None)
                {
                    (icon.transform as RectTransform).localEulerAngles = Vector3.zero;
                }
                bodyFrame[index].RemoveIcon();
                break;
            }
        }
    }

    private void RemoveQuickSelectItem(IconItem item)
    {
        for (int index = 0; index < quickSelectFrame.Length; ++index)
        {
            if (quickSelectFrame[index].IconItem == item)
            {
                // The frame's parameterless RemoveIcon does not raise OnEmpty, so the counter is
                // lowered here instead.
                quickSelectFrame[index].RemoveIcon();
                --this.quickSelectItemCounter;
                break;
            }
        }
    }

    /// <summary>
    /// Clears the item's frame and raises only OnDropItem, not OnTakeOffItem.
    /// </summary>
    public void DropItem(IconItem icon)
    {
        if ((icon.Item.WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect)
            RemoveQuickSelectItem(icon);
        else
            RemoveBodyItem(icon);
        SendDropItem(icon);
    }

    public void UpdateArmor(int armor)
    {
        armorText.text = armor.ToString();
    }

    /// <summary>
    /// For each view, sums Power over all features of that view's type. Features with power 3 and 5
    /// show 8, and a type with no features shows 0 because FindAll returns an empty list.
    /// </summary>
    public void UpdateArmorFeatureView(List<ArmorFeature> featuresHolder)
    {
        List<ArmorFeature> featureByType = null;
        foreach (ArmorFeatureView featureView in armorFeatureView)
        {
            featureByType = featuresHolder.FindAll((ArmorFeature feature) => 
            {
                return feature.Type == featureView.Type; 
            });
            if (featureByType != null)
            {
                int power = 0;
                foreach (ArmorFeature feature in featureByType)
                {
                    power += feature.Power;
                }
                featureView.Update(power);
            }
            else
                featureView.Reset();
        }
    }
    /// <summary>
    /// Sets wearState to Player when the item sits in any quick-select slot and leaves other items
    /// alone.
    /// </summary>
    public void TryRestore(BaseItem item)
    {
        foreach (EqupmentFrameQuickSelect holder in quickSelectFrame)
        {
            if (holder.IconItem && holder.IconItem.Item == item)
                item.wearState = WearState.Player;
        }
    }

    /// <summary>
    /// OnEmpty handler for the quick-select frames.
    /// </summary>
    private void UpdateQuickSelect()
    {
        this.quickSelectItemCounter--;
        Debug.Log("UpdateQuickSelect counter " + this.quickSelectItemCounter);
    }

    /// <summary>
    /// Clears every slot whose item equals item, lowering the counter once for each slot cleared.
    /// </summary>
    private void UpdateQuickSelect(BaseItem item)
    {
        foreach (EqupmentFrameQuickSelect holder in quickSelectFrame)
        {
            if (holder.IconItem != null && holder.IconItem.Item.Equals(item))
            {
                holder.RemoveIcon();
                this.quickSelectItemCounter--;
                Debug.Log("UpdateQuickSelect BaseItem counter" + this.quickSelectItemCounter);
            }
        }
    }

    /// <summary>
    /// Looks only at the body and armor frames and returns null when the weapon is not in one of
    /// them.
    /// </summary>
    public Sprite GetSprite(WeaponItem weapon)
    {
        EqupmentFrame frame = bodyFrame.Find(x => x.IconItem != null && x.IconItem.Item.Equals(weapon));
        if (frame != null)
            return frame.IconItem.Image.sprite;
        return null;
    }

    public bool HasSimilarQuickItemEquiped(IconItem item)
    {
        return HasSimilarQuickItemEquiped(item.Item);
    }

    /// <summary>
    /// Compares PickUpPath, so a different instance of the same pickup counts;
    /// HasThisQuickItemEquiped compares the instance itself.
    /// </summary>
    public bool HasSimilarQuickItemEquiped(BaseItem item)
    {
        foreach (EqupmentFrameQuickSelect holder in quickSelectFrame)
        {
            if (holder.Full && holder.IconItem.Item.PickUpPath == item.PickUpPath)
                return true;
        }
        return false;
    }

    public bool HasThisQuickItemEquiped(BaseItem item)
    {
        foreach (EqupmentFrameQuickSelect holder in quickSelectFrame)
        {
            if (holder.Full && holder.IconItem.Item == item)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Unlike GetFreeFrame, this also requires the frame's enabled flag. Quick-select slots are
    /// checked only when type carries the QuickSelect flag, and one free enabled slot is enough.
    /// </summary>
    public bool CanPutOn(WearTypes type)
    {
        bool result = false;
        for (int i = 0; i < bodyFrame.Count; i++)
        {
            if (((bodyFrame[i].WearType & type) != WearTypes.None)
                && !bodyFrame[i].Full && bodyFrame[i].enabled)
            {
                result = true;
                break;
            }
        }
        if ((type & WearTypes.QuickSelect) != WearTypes.None)
        {
            for (int i = 0; i < quickSelectFrame.Length; i++)
            {
                if (!quickSelectFrame[i].Full && quickSelectFrame[i].enabled)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Removes the quick-select item when count equals the item's current Count, going through
    /// RemoveItem with its default sound and no callback.
    /// </summary>
    public void UpdateQuickSelect(IconItem icon, int count)
    {
        if ((icon.Item.WearType & WearTypes.QuickSelect) != WearTypes.None &&
            icon.Item.Count == count)
        {
            RemoveItem(icon);
        }
    }

    /// <summary>
    /// Lock makes every slot ignore pointer clicks, while use through the slot button still works.
    /// </summary>
    public void SetQuickSelectActive(EqupmentFrameQuickSelect.STATE state)
    {
        for (int i = 0; i < quickSelectFrame.Length; i++)
        {
            quickSelectFrame[i].State = state;
        }
    }

    /// <summary>
    /// Pairs one armor feature type with the text that shows that type's summed power.
    /// </summary>
    [Serializable]
    private class ArmorFeatureView
    {
        [SerializeField]
        private ArmorFeature.TYPE type;
        [SerializeField]
        private Text text;

        public ArmorFeature.TYPE Type
        {
            get
            {
                return type;
            }
        }

        public void Update(int power)
        {
            text.text = power.ToString();
        }

        public void Reset()
        {
            text.text = "0";
        }
    }
} // class Equpment
