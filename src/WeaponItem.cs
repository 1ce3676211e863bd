using System.Collections.Generic;
using Mono.Data.Sqlite;

/// <summary>
/// A firearm or other weapon. Ammo is the magazine: an AmmoItem kept in its own AmmoItem row
/// (WeaponItem.AmmoId), whose Count is the rounds loaded, up to AmmoCount.
/// </summary>
public class WeaponItem : BaseItem
{
    public int currentSlot = -1;

    public string ModelPath { get; protected set; }
    public CALIBER Caliber { get; protected set; }
    public int AmmoCount { get; protected set; }
    public float Accuracy { get; protected set; }
    public float Comfort { get; protected set; }
    public float Damage { get; protected set; }
    public float FireRate { get; protected set; }
    public AmmoItem Ammo { get; protected set; }

    public WeaponItem() { }

    public WeaponItem(string table, int id, string name, string description, float weight, float price,
        ItemSize iconSize, string iconPath, string pickUpPath, string modelPath, CALIBER caliber, int ammoCount,
        float accuracy, float comfort, float damage, float fireRate, WearTypes wearType, WearState wearState,
        AmmoItem ammo)
        : base(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, wearType, wearState)
    {
        m_count = 1;
        ModelPath = modelPath;
        Caliber = caliber;
        AmmoCount = ammoCount;
        Accuracy = accuracy;
        Comfort = comfort;
        Damage = damage;
        FireRate = fireRate;
        Ammo = ammo;
    }

    public WeaponItem(string table, int id, string name, string description, float weight, float price,
        ItemSize iconSize, string iconPath, string pickUpPath, string modelPath, CALIBER caliber, int ammoCount,
        float accuracy, float comfort, float damage, float fireRate, WearTypes wearType, WearState wearState,
        int slot, AmmoItem ammo)
        : this(table, id, name, description, weight, price, iconSize, iconPath, pickUpPath, modelPath, caliber,
            ammoCount, accuracy, comfort, damage, fireRate, wearType, wearState, ammo)
    {
        currentSlot = slot;
    }

    /// <summary>
    /// Fills the magazine to AmmoCount.
    /// </summary>
    public void SetFullAmmo()
    {
        Ammo.Count = AmmoCount;
    }

    /// <summary>
    /// Moves rounds from the stack into the magazine until it is full or the stack is empty.
    /// False when the ammo does not fit this weapon or nothing was moved.
    /// </summary>
    public bool TryReload(AmmoItem ammo)
    {
        if (Ammo == null || ammo == null || ammo.PickupPathHash != Ammo.PickupPathHash)
            return false;

        int moved = System.Math.Min(AmmoCount - Ammo.Count, ammo.Count);
        if (moved <= 0)
            return false;

        Ammo.Count += moved;
        ammo.Count -= moved;
        return true;
    }

    /// <summary>
    /// Empties the magazine and returns its rounds as a new ammo stack (Count 0 when it was empty).
    /// </summary>
    public AmmoItem Unload()
    {
        var rounds = (AmmoItem)Ammo.Copy(Ammo.Count);
        rounds.wearState = WearState.Inventory;
        Ammo.Count = 0;
        return rounds;
    }

    /// <summary>
    /// Column order of the WeaponItem table; AmmoId is bound by the caller after inserting the ammo
    /// row.
    /// </summary>
    public override string Values
    {
        get
        {
            return "(@Id, @Name, @Description, @Weight, @Price, @IconColumn, @IconRow, @IconPath, @PickUpPath, @ModelPath, @Count, @Caliber, @AmmoCount, @Accuracy, @Comfort, @Damage, @FireRate, @WearType, @WearState, @AmmoId, @CurrentSlot)";
        }
    }

    public override SqliteParameter[] GetParameters()
    {
        return new[]
        {
            new SqliteParameter("@Id", null),
            new SqliteParameter("@Name", Name),
            new SqliteParameter("@Description", Description),
            new SqliteParameter("@Weight", Weight),
            new SqliteParameter("@Price", Price),
            new SqliteParameter("@IconColumn", IconSize.column),
            new SqliteParameter("@IconRow", IconSize.row),
            new SqliteParameter("@IconPath", IconPath),
            new SqliteParameter("@PickUpPath", PickUpPath),
            new SqliteParameter("@ModelPath", ModelPath),
            new SqliteParameter("@Count", Count),
            new SqliteParameter("@Caliber", (int)Caliber),
            new SqliteParameter("@AmmoCount", AmmoCount),
            new SqliteParameter("@Accuracy", Accuracy),
            new SqliteParameter("@Comfort", Comfort),
            new SqliteParameter("@Damage", Damage),
            new SqliteParameter("@FireRate", FireRate),
            new SqliteParameter("@WearType", (int)WearType),
            new SqliteParameter("@WearState", (int)wearState),
            new SqliteParameter("@CurrentSlot", currentSlot)
        };
    }

    public override BaseItem Copy()
    {
        return Copy(Count);
    }

    /// <summary>
    /// The magazine is copied too, so the copy does not share its rounds with this weapon.
    /// </summary>
    public override BaseItem Copy(int count)
    {
        var item = (WeaponItem)base.Copy(count);
        item.Ammo = Ammo == null ? null : (AmmoItem)Ammo.Copy();
        return item;
    }

    public override string ToString()
    {
        return base.ToString() + string.Format("Caliber: {0}, Ammo: {1}/{2}", Caliber, Ammo != null ? Ammo.Count : 0, AmmoCount);
    }
}
