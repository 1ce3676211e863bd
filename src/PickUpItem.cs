/*
 * A pickable item lying in the world that the player can interact with. It must be given its item
 * through one of the Initialize overloads before Start runs, or it destroys itself. Using it
 * raises a pickup event with the item, plays a sound and destroys the object; disabling, which
 * also happens when it is destroyed, reports it through OnDestroyPickUpItem. It also supplies the
 * icon, localized name and extra label text for display.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Localization;

[SelectionBase]
public class PickUpItem : MonoBehaviour, InteractionObject, IAdditionalTextProvider
{
    /// <summary>
    /// Set to -1 by the Initialize overload that takes no id.
    /// </summary>
    public int Id { get; private set; }

    public BaseItem Item => m_item;

    [SerializeField] int count = 1;

    void InteractionObject.OnSeenByPlayer()
    {
        onSeenByPlayer.Invoke();
    }

    public Rigidbody Body
    {
        get
        {
            if (body != null)
                return body;

            body = GetComponent<Rigidbody>();
            return body;
        }
    }

    public Sprite GetSprite
    {
        get
        {
            if (m_icon != null)
                return m_icon;

            // The sprite is read from the Image of an object fetched by the item's icon path and
            // parented under this item. It is cached only when found, so a failed lookup is
            // retried on the next read.
            GameObject obj = ObjectManager.Instance.GetObject(m_item.IconPath);

            if (obj != null)
            {
                obj.transform.SetParent(transform);

                Image img = obj.GetComponent<Image>();

                if (img != null)
                    m_icon = img.sprite;
            }

            return m_icon;
        }
    }

    public string GetName => LocalizationManager.GetLocalized(m_item.Name, SystemLanguage.Unknown, false);

    Color IAdditionalTextProvider.AdditionalTextColor => Item.IsQuestItem ? new Color(1, 0.64705884f, 0, 1) : Color.gray;

    private static LocalizedStringBundle questText = new LocalizedStringBundle(new LocalizedString[]
    {
        new LocalizedString("Quest", SystemLanguage.English),
        new LocalizedString("Квестовый", SystemLanguage.Russian)
    });

    /// <summary>
    /// A quest weapon with 3 rounds loaded and AmmoCount 10 gives "Quest 3/10" in English. An
    /// AmmoCount of 0 drops the ammo part.
    /// </summary>
    string IAdditionalTextProvider.AdditionalText => (Item.IsQuestItem? (string)questText + " " : "")
         + (Item is WeaponItem weaponItem && weaponItem.AmmoCount != 0? $"{weaponItem.Ammo.Count}/{weaponItem.AmmoCount}" : string.Empty);

    public int Count => count;

    [SerializeField] UnityEvent onSeenByPlayer;

    Sprite m_icon;

    BaseItem m_item;
    Rigidbody body;

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
        // Continuous dynamic detection stops a fast-moving item from passing through colliders.
        // The higher sleep threshold lets it come to rest sooner.
        body.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        body.sleepThreshold = 1;
    }

    private void Start()
    {
        // An object that was never initialized has no item to pick up, so it is removed.
        if (m_item == null)
            Destroy(gameObject);
    }

    private void OnDisable()
    {
        EventManager.Instance.OnDestroyPickUpItem?.Invoke(this);
    }

    public void Initialize(int id, BaseItem item)
    {
        m_item = item;
        Id = id;
    }

    public void Initialize(BaseItem item)
    {
        m_item = item;
        Id = -1;
    }

    public void OnUse(Player actor)
    {
        EventManager.Instance.PickUp(m_item);

        var soundProvider = GetComponent<ItemSoundProvider>();
        if (soundProvider != null && soundProvider.PickupSound != null)
            Singleton<AudioManager>.Instance.PlaySound(soundProvider.PickupSound);
        else
            Singleton<AudioManager>.Instance.PlaySound("pickUpItem");
        // Destroying the object also fires OnDisable, which raises OnDestroyPickUpItem.
        Destroy(gameObject);
    }

    public bool CanInteract(Player actor)
    {
        return true;
    }
}
