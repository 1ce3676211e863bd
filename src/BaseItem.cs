/*
 * Abstract inventory item that stores catalog data (table, id, texts, price, weight, icon and
 * pickup paths, wear bits) and derives display and trade values from it. The constructor splits
 * the description into plain text and preview pages and hashes the pickup path, which Equals and
 * GetHashCode use as identity. Price and count are held as EncryptedInteger and cast back to int
 * on every read. A keyed property dictionary carries attachments, purchase flags and arbitrary
 * values, and Copy(int) gives the clone its own dictionary. The wearState field decides ownership,
 * wear status and whether ScaledPrice applies shop markup.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public abstract class BaseItem
{
    /// <summary>
    /// Holds the price as a whole number, so the Price setter drops fractions: 12.7 is stored as
    /// 12.
    /// </summary>
    public EncryptedInteger m_price;
    public abstract BaseItem Copy();
    public abstract string Values { get; }
    public abstract Mono.Data.Sqlite.SqliteParameter[] GetParameters();

    public string Table { get; protected set; }

    public int Id { get; protected set; }

    public string Name { get; set; }
    public string Description { get; set; }
    public string ItemDescription { get; protected set; }

    public string[] Preview { get; protected set; }

    /// <summary>
    /// Reads back 0 while the item is permanent, whatever m_price holds.
    /// </summary>
    public float Price
    {
        get { return IsPermanent ? 0 : (int)m_price; }
        protected set { m_price = (EncryptedInteger)(int)value; }
    }

    public float Weight { get; protected set; }

    public ItemSize IconSize { get; protected set; }

    /// <summary>
    /// Raised by the Count setter with the new count.
    /// </summary>
    [JsonIgnore]
    public System.Action<int> OnUpdateCount;

    public string IconPath { get; protected set; }
    public string PickUpPath { get; protected set; }

    public int PickupPathHash { get; protected set; }

    public static readonly string AttachmentsKey = "Attachments";

    public WearTypes WearType { get; set; }

    [JsonIgnore]
    public AttachmentsState Attachments
    {
        // Creates the dictionary and the attachments entry on first read, so later reads see the
        // same AttachmentsState; the result is null only if something else is stored under
        // AttachmentsKey.
        get
        {
            if (properties == null)
            {
                properties = new Dictionary<string, object>();
            }
            if (!properties.ContainsKey(AttachmentsKey))
            {
                properties.Add(AttachmentsKey, new AttachmentsState());
            }
            return properties[AttachmentsKey] as AttachmentsState;
        }
    }

    /// <summary>
    /// Holds attachments under AttachmentsKey, purchase flags under IAPHandler keys, and anything
    /// written through SetProperty or the Properties setter.
    /// </summary>
    Dictionary<string, object> properties = new Dictionary<string, object>();

    public BaseItem()
    { }

    [JsonIgnore]
    public bool IsPurchasedWithRealMoney
    {
        get
        {
            if (!properties.ContainsKey(IAPHandler.IsPurchased))
            {
                return false;
            }
            return (bool)properties[IAPHandler.IsPurchased];
        }
        set
        {
            if (!properties.ContainsKey(IAPHandler.IsPurchased))
            {
                properties.Add(IAPHandler.IsPurchased, value);
            }
            else
            {
                properties[IAPHandler.IsPurchased] = value;
            }
        }
    }

    [JsonIgnore]
    public bool IsPermanent
    {
        get {
            return properties.ContainsKey(IAPHandler.IsPermanentPurchase)
                && (bool)properties[IAPHandler.IsPermanentPurchase];
        }
    }

    /// <summary>
    /// The quest flag is the sign of the price: setting it on a price of 30 stores -30, and
    /// clearing it restores 30; a price of 0 cannot carry the flag.
    /// </summary>
    public bool IsQuestItem
    {
        get { return Price < 0; }
        set { Price = value ? -Mathf.Abs(Price) : Mathf.Abs(Price); }
    }
    public bool IsStackable
    {
        get {
            if (this is StackableItem) return true;
            var special = this as SpecialItem;
            if (special != null && special.Infos.HasFeature("stackable")) return true;
            return false;
        }
    }
	public override bool Equals(object obj)
	{
        if (obj == null) return false;
        BaseItem objAsItem = obj as BaseItem;
        if (objAsItem == null)
            return false;

        // The hash check rejects most mismatches cheaply before the string comparison.
        return objAsItem.PickupPathHash == PickupPathHash && objAsItem.PickUpPath == PickUpPath;
    }
    public override int GetHashCode()
    {
        return PickupPathHash;
    }

    /// <summary>
    /// Unwear runs first so only the new type sits in the shifted bits; type 2 shifted by 15 adds
    /// 65536.
    /// </summary>
    public void MarkWeared(WearTypes type)
    {
        Unwear();
        WearType = WearType | (WearTypes)((int)type << 15);
    }

    public void Unwear()
    {
        // The mask (1 << 16) - 1 = 65535 keeps bits 0 to 15 and clears every bit above them.
        WearType = WearType & (WearTypes)((1 << 16) - 1);
    }

    public static bool IsCompatibleWearTypes(WearTypes a, WearTypes b)
    {
        // True when the two values share at least one bit.
        return (a & b) != 0;
    }

    static float CharismaFactor
    {
        get {
            // Indexes the charisma perk table by the player's current charisma level.
            float factor = StatStateHolder.Instance.Perks.charisma[StatStateHolder.Instance["charisma"].Level];
            return factor;
        }
    }

    public float ScaledPrice
    {
        get {
            // Only the buy states scale the price, and they need a current shop NPC: TotalPrice
            // 100, markup 1.2, a purchasing player (1.35) and factor 0.9 give 145.8.
            if(wearState == WearState.ItemsForBuy || wearState == WearState.AllBuyItems)
            {
                var doubleCost = PlayerSaveManager.IsPurchasingPlayer ? 1.35f : 1f;
                return TotalPrice * Singleton<UIManager>.Instance.CurrentShopNPC.Markup * doubleCost * CharismaFactor;
            }
            else
            {
                return TotalPrice;
            }
        }
    }

    string prefabName;
    public string PrefabName
    {
        // The name is cached after the first successful parse; an empty result from a path with no
        // slash is not cached, so the error is logged on every read.
        get {
            if (prefabName != null) {
                return prefabName;
            }
            int index = IconPath.LastIndexOf('/');
            if (index == -1) {
                Debug.LogError("No slashes in path");
                return "";
            }
            // Strips as many trailing characters as ".prefab" has without checking the suffix:
            // "Items/Icons/Sword.prefab" gives "Sword".
            string tmp = IconPath.Substring(index + 1);
            prefabName = tmp.Substring(0, tmp.Length - ".prefab".Length);
            return prefabName;
        }
    }
    public bool IsOwnedByPlayer
    {
        get {
            return wearState == WearState.AllSaleItems ||
                wearState == WearState.Inventory ||
                wearState == WearState.ItemsForSale ||
                wearState == WearState.Player || 
                wearState == WearState.Bag;
        }
    }
    public bool IsInTheBag
    {
        get {
            return wearState == WearState.Bag; 
        }
    }
    public bool IsUsableDueToOwnership
    {
        get {
            return IsOwnedByPlayer || wearState == WearState.Bag;
        }
    }
    public WearState wearState;
    public bool IsWeared
    {
        get
        {
            // An owned item also counts as worn while the equipment holds it in a quick slot.
            return wearState == WearState.Player
                ||
                IsOwnedByPlayer && Singleton<Equpment>.Instance.HasThisQuickItemEquiped(this);
        }
    }

    public bool IsQuickSlotWeared
    {
        get {
            // Every QuickSelect bit must be set, not just one of them.
            return IsWeared && (WearType & WearTypes.QuickSelect) == WearTypes.QuickSelect;
        }
    }

    protected EncryptedInteger m_count;
    public virtual int Count
    {
        get { return (int)m_count; }
        // Listeners get the value as read back from the encrypted store.
        set {
            m_count = (EncryptedInteger)value;
            if (OnUpdateCount != null) {
                OnUpdateCount((int)m_count);
            }
        }
    }
    public virtual float TotalWeight
    {
        get {
            if (Attachments != null) {
                var attachedItems = Attachments.AttachedItems;
                float attachItemsWeight = 0f;
                foreach (var item in attachedItems) {
                    attachItemsWeight += item.Weight;
                }
               
                // Own weight is multiplied by count only for stackable items; each attachment adds
                // its Weight once. Weight 0.5, count 10, stackable, one 1.0 attachment gives 6.0.
                return Weight * (IsStackable ? (int)m_count : 1) + attachItemsWeight;
            }
            else {
                // Reached only when the attachments entry holds another type.
                return Weight * (int)m_count;
            }
        }
    }
    public virtual float TotalPrice
    {
        get {
            if (Attachments != null) {
                var attachedItems = Attachments.AttachedItems;
                float attachItemsPrice = 0f;
                foreach (var item in attachedItems) {
                    attachItemsPrice += item.Price;
                }

                // Unlike weight, price is always multiplied by count: price 20, count 3 and an
                // attachment priced 5 give 65.
                return Price * (int)m_count + attachItemsPrice;
            }
            else {
                return Price * (int)m_count;
            }
        }
    }
    public BaseItem(string table, int id, string name, string description, float weight, float price, ItemSize iconSize, string iconPath, string pickUpPath, WearTypes wearType, WearState wearState)
    {
        this.Table = table;
        this.Id = id;
        this.Name = name;
        const string previewStart = "--preview--";
        // The text after "--preview--" is parsed into pages, and ItemDescription keeps only the
        // text before it, or all of it when the marker is absent, in which case Preview stays
        // null.
        int previewIndex = description.IndexOf(previewStart);
        if (previewIndex == -1) {
            previewIndex = description.Length;
        }
        else {
            string previewsString = description.Substring(previewIndex + previewStart.Length);
            const string pageStart = "[page]";
            const string pageEnd = "[end]";
            int startIndex = 0;
            List<string> previews = new List<string>();
            // Each [page]...[end] pair adds one page, and an unmatched [page] stops the loop:
            // "Axe--preview--[page]A[end][page]B[end]" gives ItemDescription "Axe" and Preview
            // {"A","B"}.
            while (true) {
                int nextPageStart = previewsString.IndexOf(pageStart, startIndex);
                if (nextPageStart == -1)
                    break;
                int nextPageEnd = previewsString.IndexOf(pageEnd, nextPageStart);
                // The next search resumes at this [end], so pages are read left to right without
                // overlap.
                startIndex = nextPageEnd;
                if (nextPageEnd == -1)
                    break;
                var contentStart = nextPageStart + pageStart.Length;
                var contentLenght = nextPageEnd - contentStart;
                var content = previewsString.Substring(contentStart, contentLenght);
                previews.Add(content);
            }
            Preview = previews.ToArray();
        }
        // Description keeps the raw text, markers included.
        this.Description = description;
        this.ItemDescription = description.Substring(0, previewIndex);
        this.Price = price;
        this.Weight = weight;
        this.IconSize = iconSize;
        this.IconPath = iconPath;
        this.PickUpPath = pickUpPath;
        // Computed once here; Equals and GetHashCode rely on it.
        this.PickupPathHash = pickUpPath.GetHashCode();
        this.WearType = wearType;
        this.wearState = wearState;
    }

    public override string ToString()
    {
        return string.Format("[{0}] Name: {1}, Weight: {2:f2}, Price: {3:f2}, Count: {4} ", 
            GetType(), Name, Weight, Price, Count);
    }
    public virtual BaseItem Copy(int count)
    {
        // The clone's count is set on the field, so no callback fires; its callback becomes a
        // no-op so it never notifies the original's listeners.
        var item = (BaseItem)MemberwiseClone();
        item.m_count = (EncryptedInteger)count;
        // The dictionary is new but its values are the same references, so an AttachmentsState is
        // shared by the original and the copy.
        item.properties = new Dictionary<string, object>(properties);
        item.OnUpdateCount = (c) => { };
        return item;
    }
    public Dictionary<string, object> Properties
    {
        get { return properties; }
        set { properties = value; }
    }

    /// <summary>
    /// Returns the default on a missing key or a failed cast, logging the latter; a boxed long read
    /// with T int fails and yields the default.
    /// </summary>
    public T GetPropertyOrDefault<T>(string key, T defalutValue)
    {
        object obj = null;
        if(!properties.TryGetValue(key, out obj))
        {
            return defalutValue;
        }
        try {
            return (T)obj;
        }
        catch (System.Exception ex) {
            Debug.LogError("Error getting property " + ex);
            return defalutValue;
        }
    }
    /// <summary>
    /// Inserts or overwrites, so a later GetPropertyOrDefault with the same T returns this value.
    /// </summary>
    public void SetProperty<T>(string key, T value)
    {
        if(properties.ContainsKey(key))
        {
            properties[key] = value;
        }
        else
        {
            properties.Add(key, value);
        }
    }
}
