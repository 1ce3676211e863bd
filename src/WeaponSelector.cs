/*
 * Weapon button: a tap opens or closes a column of WeaponSelectorPanel copies, one per filled
 * weapon slot, and a horizontal drag switches to the next or previous weapon. A hide/show label
 * for the current weapon is refreshed every frame and also on weapon, equipment and language
 * events. Inventory access changes dim and disable the whole CanvasGroup, and frozen input blocks
 * toggling except on the global map level. Awake subscribes to these events and OnDestroy
 * unsubscribes the same set, so the two must be kept in pairs.
 */
using Localization;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WeaponSelector : MonoBehaviour, IPointerClickHandler, IEndDragHandler, IBeginDragHandler, IDragHandler
{
    enum ChangeType
    {
        Visibility,
        Next,
        Previous
    }

    private int previousState = -1;
    private bool isVisible = false;
    private bool freezed = false;

    [SerializeField] private int childSortOrder = 10;
    [SerializeField] private float shift = 60;
    [SerializeField] private GameObject template;
    /// <summary>
    /// Panels created by SetState(true); closing destroys them all and clears the list.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();

    [SerializeField] private float unactiveAlpha = 0.6f;
    [SerializeField] private float hideWeaponThreshold = 0.1f;

    [SerializeField] private Text hideTextComponent;
    [SerializeField] private LocalizedStringBundle hideText;
    [SerializeField] private LocalizedStringBundle showText;

    private List<WeaponItem> weaponToShow = new List<WeaponItem>();

    private CanvasGroup group;
    private bool accessState = true;

    private void UpdateHideText()
    {
        if (Singleton<Player>.Instance.UsedWeapon == null)
        {
            hideTextComponent.text = string.Empty;
            return;
        }
        // A hidden weapon gets the show text and a drawn one the hide text, so the label names the
        // opposite of the current state.
        string text = Singleton<Player>.Instance.UsedWeapon.InHideState ? showText : hideText;
        hideTextComponent.text = text;
    }

    private void OnHideWeapon(bool state)
    {
        UpdateHideText();
    }

    private void OnWeaponChanged(Weapon weapon)
    {
        UpdateHideText();
    }

    /// <summary>
    /// SetState runs before freezed is updated. Freezing therefore closes the list while the flag
    /// is still false. On unfreezing, the old true flag makes the call return early outside the
    /// global map.
    /// </summary>
    private void OnInputFreezed(bool state)
    {
        SetState(false);
        freezed = state;
    }

    private void Awake()
    {
        group = GetComponent<CanvasGroup>();
        EventManager.Instance.OnInventoryAccessStateChanged += InventoryAccessStateChanged;
        EventManager.Instance.OnLevelReloadStart += OnRestart;
        EventManager.Instance.OnFreezeInput += OnInputFreezed;
        EventManager.Instance.OnHideWeapon += OnHideWeapon;
        EventManager.Instance.onWeaponWeared += OnWeaponChanged;
        EventManager.Instance.onWeaponTakeOff += OnWeaponChanged;
        Singleton<Equpment>.Instance.OnTakeOffItem += OnTakeOffItem;
        LocalizationManager.OnLanguageChanged.AddListener(UpdateHideText);
    }

    private void OnTakeOffItem(IconItem item, bool playSound)
    {
        UpdateHideText();
    }

    private void OnRestart()
    {
        InventoryAccessStateChanged(true);
    }

    /// <summary>
    /// Access off dims the group to unactiveAlpha, blocks clicks and drags, and closes the list.
    /// Access on restores full alpha without reopening the list.
    /// </summary>
    private void InventoryAccessStateChanged(bool state)
    {
        accessState = state;
        group.alpha = state ? 1.0f : unactiveAlpha;
        group.interactable = state;
        group.blocksRaycasts = state;
        if(!accessState)
        {
            SetState(false);
        }
    }

    private void OnDestroy()
    {
        EventManager.Instance.OnInventoryAccessStateChanged -= InventoryAccessStateChanged;
        EventManager.Instance.OnLevelReloadStart -= OnRestart;
        EventManager.Instance.OnFreezeInput -= OnInputFreezed;
        EventManager.Instance.OnHideWeapon -= OnHideWeapon;
        EventManager.Instance.onWeaponWeared -= OnWeaponChanged;
        EventManager.Instance.onWeaponTakeOff -= OnWeaponChanged;
        Singleton<Equpment>.Instance.OnTakeOffItem -= OnTakeOffItem;
        LocalizationManager.OnLanguageChanged.RemoveListener(UpdateHideText);
    }

    /// <summary>
    /// Measures the horizontal drag as a fraction of the widget's width. On a 200-wide rect, 15 px
    /// gives 0.075, below the 0.1 default, so Visibility. 40 px right gives 0.2, so Next, and 40 px
    /// left gives Previous.
    /// </summary>
    private ChangeType Thresold(PointerEventData pointerData)
    {
        RectTransform rect = transform as RectTransform;
        float delta = (pointerData.position - pointerData.pressPosition).x / rect.rect.width;
        if (Mathf.Abs(delta) < hideWeaponThreshold)
        {
            return ChangeType.Visibility;
        }
        else 
        {
            return delta > 0 ? ChangeType.Next : ChangeType.Previous;
        }
    }

    public void SetWeapon(IconItem weapon)
    {
        (Singleton<Player>.Instance).SetWeapon(weapon);
    }

    public void ChangeWeapon(PointerEventData eventData)
    {
        ChangeType type = Thresold(eventData);
        if (type == ChangeType.Next)
        {
            (Singleton<Player>.Instance).NextWeapon();
        }
        else if(type == ChangeType.Previous)
        {
            (Singleton<Player>.Instance).PreviosWeapon();
        }
    }

    public void SetState(bool visible)
    {
        // While input is frozen, both opening and closing are ignored, except on the global map
        // level.
        if(freezed && !GlobalMapController.IsGlobalMapLevel)
        {
            return;
        }
        if (isVisible == visible)
        {
            return;
        }
        isVisible = visible;
        if (visible)
        {
            weaponToShow.Clear();
            WeaponItem weaponItem;
            // Empty slots are skipped, so the list is dense, and it is sorted by ascending
            // WearType before the panels are placed.
            int maxCount = Singleton<Player>.Instance.MaxWeaponCount;
            for(int i = 0; i < maxCount; i++)
            {
                weaponItem = Singleton<Player>.Instance.GetWeaponItem(i);
                if(weaponItem != null)
                {
                    weaponToShow.Add(weaponItem);
                }
            }
            weaponToShow.Sort((x, y) => x.WearType - y.WearType);
            for(int i = 0, j = weaponToShow.Count; i < j; i++)
            {
                weaponItem = weaponToShow[i];
                GameObject newPanel = GameObject.Instantiate(template, template.transform.parent);
                newPanel.gameObject.SetActive(true);
                // Each panel copies the template under the same parent and drops shift units per
                // index: with shift 60, the third panel sits 120 below the template.
                newPanel.transform.localPosition += Vector3.down * (shift * i);
                (newPanel.GetComponent<WeaponSelectorPanel>()).Init(weaponItem, this);
                items.Add(newPanel);
            }
            weaponToShow.Clear();
        }
        else
        {
            for (int i = items.Count, j = 0;j < i; j++)
            {
                GameObject page = items[j];
                if (page != null)
                {
                    Destroy(page);
                }
            }
            items.Clear();
        }
    }

    /// <summary>
    /// Closes the list first, then changes weapon if the drag passed the threshold; nothing happens
    /// while access is off.
    /// </summary>
    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        if(!accessState)
        {
            return;
        }
        SetState(false);
        ChangeWeapon(eventData);
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        
    }

    /// <summary>
    /// Empty, but implementing IDragHandler makes the EventSystem take this object as the drag
    /// target, which is how OnEndDrag reaches it.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if(!accessState)
        {
            return;
        }
        if(freezed && !GlobalMapController.IsGlobalMapLevel)
        {
            return;
        }
        // Releases more than 20 pixels from the press point are left to OnEndDrag.
        if((eventData.pressPosition - eventData.position).magnitude > 20)
        {
            // it was drag
            return;
        }
        SetState(!isVisible);
    }

    private void Update()
    {
        UpdateHideText();
    }
}
