/*
 * Unlocks equipment slots under this object according to worn armor. Equipment events feed the
 * wear and take-off handlers, which sum the Power of each SlotsCount armor feature into openCount
 * and record the counted items in affectingItems. Each change schedules UpdateItems, which waits
 * one frame and then unlocks the first openCount child slots. Created icons count as worn, and
 * dropped items count as taken off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArmorSlotsManager : MonoBehaviour
{
    protected Player playerInfo;
    [SerializeField] private Sprite unlockedItemSprite;
    [SerializeField] private Sprite lockedItemSprite;

    /// <summary>
    /// Holds the items whose slot bonus is already in openCount. A repeated wear event therefore
    /// cannot add the same bonus twice, and take-off subtracts only what was added.
    /// </summary>
    HashSet<IconItem> affectingItems = new HashSet<IconItem>();
    private int openCount = 0;

    protected Player PlayerInfo
    {
        get
        {
            if (playerInfo == null)
                playerInfo = FindObjectOfType<Player>();
            return playerInfo;
        }
    }

    /// <summary>
    /// Child order decides which slots open. With count 3, children 0 to 2 get the unlocked sprite
    /// and an enabled frame, and the rest lose their item and are disabled. A count above the child
    /// count unlocks all slots, and zero or less locks all of them.
    /// </summary>
    void SetUnlockedCount(int count)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Component child = transform.GetChild(i);
            var image = child.GetComponent<Image>();
            var isActive = i < count;
            image.sprite = isActive ? unlockedItemSprite : lockedItemSprite;
            EqupmentFrame frame = child.GetComponent<EqupmentFrame>();
            if (!isActive) {
                frame.RemoveItem();
            }
            frame.enabled = isActive;
        }
    }

    void Awake()
    {
        // All slots start locked before any equipment event arrives.
        SetUnlockedCount(0);
        Singleton<Equpment>.Instance.OnCreateItem += OnCreateIcon;
        Singleton<Equpment>.Instance.OnWearItem += OnItemWearedHandler;
        Singleton<Equpment>.Instance.OnTakeOffItem += OnItemUnwearedHandler;
        Singleton<Equpment>.Instance.OnDropItem += OnItemDropHandler;
    }

    void OnDestroy()
    {
        if (!Singleton<Equpment>.Instance)
        {
            return;
        }
        
        Singleton<Equpment>.Instance.OnCreateItem -= OnCreateIcon;
        Singleton<Equpment>.Instance.OnWearItem -= OnItemWearedHandler;
        Singleton<Equpment>.Instance.OnTakeOffItem -= OnItemUnwearedHandler;
        Singleton<Equpment>.Instance.OnDropItem -= OnItemDropHandler;
    }

    private void OnCreateIcon(IconItem item)
    {
        OnItemWearedHandler(item, false);
    }

    private void OnItemWearedHandler(IconItem item, bool playSound)
    {
        if (affectingItems.Contains(item))
        {
            return;
        }

        var armor = item.Item as ArmorItem;

        if (armor == null)
        {
            return;
        }

        var armorFeature = armor.Features?.Find(x => x.Type == ArmorFeature.TYPE.SlotsCount);

        if (armorFeature == null)
        {
            // Armor without the slot feature adds nothing and is not recorded, but a refresh is
            // still scheduled.
            StopAllCoroutines();
            StartCoroutine(UpdateItems());
            return;
        }

        openCount += armorFeature.Power;
        affectingItems.Add(item);

        // Stopping the pending refresh first means several events in one frame end in a single
        // repaint with the final openCount.
        StopAllCoroutines();
        StartCoroutine(UpdateItems());
    }

    private void OnItemDropHandler(IconItem item)
    {
        OnItemUnwearedHandler(item, true);
    }

    private void OnItemUnwearedHandler(IconItem item, bool playSound)
    {
        if (!affectingItems.Contains(item))
        {
            return;
        }

        var armor = item.Item as ArmorItem;

        if (armor == null)
        {
            return;
        }

        var armorFeature = armor.Features.Find(x => x.Type == ArmorFeature.TYPE.SlotsCount);

        if (armorFeature == null)
        {
            return;
        }

        openCount -= armorFeature.Power;
        affectingItems.Remove(item);

        StopAllCoroutines();
        StartCoroutine(UpdateItems());
    }

    IEnumerator UpdateItems()
    {
        yield return null;
        SetUnlockedCount(openCount);
    }
}
