/*
 * Manages the player's three weapon slots, which slot is selected and which weapons are hidden.
 * Fire, reload, zoom and move input go to the selected weapon, but only while its GameObject is
 * active. The nested WeaponIndex holds the slot array and the selection, and its change event is
 * relayed outward; PlayerWeapon adds model spawning, UI updates, equipment removal and put-away or
 * retrieve animations around it. The selected slot and per-slot hide flags are written on the save
 * event and read back on start and on level reload.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerWeapon : MonoBehaviour
{
    private static readonly int weaponsCount = 3;

    /// <summary>
    /// Only ever grows. It is bumped after save reload, spawn, equip, removal, drop and retrieve,
    /// so comparing two reads shows whether any of these happened in between.
    /// </summary>
    private int stateID = 0;

    public Weapon UsedWeapon
    {
        get => weaponIndex.Used;
    }

    public int WeaponCount 
    {
        get => weaponIndex.WeaponCount;
    }

    public int MaxWeaponCount
    {
        get => weaponIndex.MaxWeaponCount;
    }

    /// <summary>
    /// True for the whole Change coroutine, including while it waits on PutAway; CanSetWeapon
    /// refuses while it is set.
    /// </summary>
    public bool ChangeWeaponNow { get; private set; } = false;
    /// <summary>
    /// True for the length of Hide, alongside isHiding.
    /// </summary>
    public bool HideWeaponNow { get; private set; } = false;

    public bool ChangingWeapon { get; private set; } = false;

    public WeaponItem GetWeaponItem(int index)
    {
        var weapon = weaponIndex.GetWeapon(index);
        if (weapon == null)
        {
            return null;
        }
        return weapon.WeaponItem;
    }

    public Weapon GetWeapon(int index)
    {
        return weaponIndex.GetWeapon(index);
    }

    public event System.Action SelectedWeaponChanged;

    private void Start()
    {
        // ReloadSave runs before the relay below is attached, so the SetIndex event it raises is
        // not passed on.
        ReloadSave();
        // Searches all children of the parent, so this component needs a parent transform.
        thrower = transform.parent.GetComponentInChildren<Thrower>();
        EventManager.Instance.OnSaveGame += SaveSelectedWeaponIndex;
        EventManager.Instance.OnLevelReloadEnd += OnReload;
        weaponIndex.SelectedWeaponChanged += InvokeSelectedWeaponChanged;
    }

    private void OnDestroy()
    {
        EventManager.Instance.OnSaveGame -= SaveSelectedWeaponIndex;
        EventManager.Instance.OnLevelReloadEnd -= OnReload;
        weaponIndex.SelectedWeaponChanged -= InvokeSelectedWeaponChanged;
    }

    /// <summary>
    /// Starts with slot 0 selected and no weapons; ReloadSave then replaces the selection with the
    /// saved one.
    /// </summary>
    private WeaponIndex weaponIndex = new WeaponIndex(weaponsCount, 0);

    private void ReloadSave()
    {
        // Clears the unhide block counter, so blocks made before a level reload are dropped.
        canUseWeapon = 0;
        var index = 0;
        if (PlayerSaveManager.HasKey(activeWeapon))
        {
            index = PlayerSaveManager.LoadSave<int>(activeWeapon);
        }
        // The field initializer assigns weaponIndex, so SetIndex normally runs; a saved index
        // outside the slot range leaves nothing selected.
        if (weaponIndex == null)
        {
            weaponIndex = new WeaponIndex(weaponsCount, index);
        } else
        {
            weaponIndex.SetIndex(index);
        }
        if (PlayerSaveManager.HasKey(visibilityState))
        {
            // One flag per slot, in slot order, as written by SaveSelectedWeaponIndex; the setter
            // ignores flags for empty slots.
            var state = PlayerSaveManager.LoadSave<bool[]>(visibilityState);
            weaponIndex.IsHiden = state;
            if (weaponIndex.SelectedWeaponIndex != -1 && state[weaponIndex.SelectedWeaponIndex])
            {
                // A hidden selection is put away and deactivated again through Hide.
                StartCoroutine(Hide());
            }
        }
        stateID++;
    }

    /// <summary>
    /// Unhide is allowed only while no SetUseWeaponState block is still in place.
    /// </summary>
    public bool CanUnhideWeapon
    {
        get => canUseWeapon <= 0;
    }

    [SerializeField]
    private Localization.LocalizedStringBundle cantUseWeaponText;

    /// <summary>
    /// A fixed-size slot array plus a selected index, with -1 meaning none. The selected slot may
    /// itself be empty, and then Used is null; weaponCount is kept separately from what the array
    /// holds.
    /// </summary>
    private class WeaponIndex
    {
        private Weapon[] playerWeapon;

        private int weaponCount;

        public bool[] IsHiden
        {
            // Empty slots read as not hidden, so the result always has one entry per slot.
            get => Array.ConvertAll(playerWeapon, x => x != null && x.InHideState);
            set
            {
                // value must have at least as many entries as there are slots.
                for (var i = 0; i < playerWeapon.Length; i++)
                {
                    var weapon = playerWeapon[i];
                    if (weapon)
                    {
                        weapon.InHideState = value[i];
                    }
                }
            }
        }

        private int selectedWeapon = -1;

        public int SelectedWeaponIndex
        {
            get => selectedWeapon;
        }

        public Weapon Used
        {
            get => selectedWeapon >= 0 ? playerWeapon[selectedWeapon] : null;
        }

        public int WeaponCount
        {
            get => weaponCount;
        }

        public int MaxWeaponCount 
        {
            get => playerWeapon.Length;
        }

        /// <summary>
        /// Returns -1 when no slot holds a weapon for this item.
        /// </summary>
        public int GetWeaponIndex(BaseItem weapon)
        {
            return Array.FindIndex(playerWeapon, x => x != null && x.WeaponItem == weapon);
        }

        public WeaponIndex(int size)
        {
            playerWeapon = new Weapon[size];
        }

        public WeaponIndex(int size, int selectedWeaponIndex) : this(size)
        {
            playerWeapon = new Weapon[size];
            selectedWeapon = selectedWeaponIndex;
            SelectedWeaponChanged?.Invoke();
        }

        public Weapon GetWeapon(int index)
        {
            if (index < 0 || index >= playerWeapon.Length)
            {
                return null;
            }
            return playerWeapon[index];
        }

        /// <summary>
        /// Puts a weapon back into the slot stored on its item, without changing the selection.
        /// </summary>
        public void CreateWeapon(Weapon weapon)
        {
            playerWeapon[weapon.WeaponItem.currentSlot] = weapon;
            weaponCount++;
        }

        public void AddWeapon(Weapon weapon)
        {
            // Example: slots [A, empty, empty] with slot 0 selected put the new weapon in slot 1,
            // record 1 on its item and keep slot 0 selected. With all slots full, the weapon is
            // not stored and the count does not change.
            var emptyIndex = Array.FindIndex(playerWeapon, empty => empty == null);

            if (emptyIndex >= 0)
            {
                playerWeapon[emptyIndex] = weapon;
                weapon.WeaponItem.currentSlot = emptyIndex;
                if (selectedWeapon < 0)
                {
                    selectedWeapon = emptyIndex;
                }
                weaponCount++;
            }
        }

        /// <summary>
        /// Empties the selected slot, marks its item as having no slot and leaves nothing selected;
        /// the count does not drop below 0.
        /// </summary>
        public void RemoveWeapon()
        {
            if (selectedWeapon >= 0)
            {
                playerWeapon[selectedWeapon].WeaponItem.currentSlot = -1;
                playerWeapon[selectedWeapon] = null;
                selectedWeapon = -1;
            }
            if (weaponCount > 0)
            {
                weaponCount--;
            }
        }

        /// <summary>
        /// Removes by item without touching the selection, so removing the selected weapon makes
        /// Used null while SelectedWeaponIndex keeps its value.
        /// </summary>
        public Weapon RemoveWeapon(BaseItem item)
        {
            if (weaponCount > 0)
            {
                weaponCount--;
            }
            var index = Array.FindIndex(playerWeapon, weapon => weapon != null && weapon.WeaponItem == item);
            if (index == -1)
            {
                return null;
            }
            var weaponEntity = playerWeapon[index];
            playerWeapon[index] = null;
            return weaponEntity;
        }

        public event System.Action SelectedWeaponChanged;

        /// <summary>
        /// An out-of-range index, such as a saved -1, also empties the array entry of the current
        /// selection before clearing it; weaponCount is left as it is.
        /// </summary>
        public void SetIndex(int index)
        {
            if (index < 0 || index >= playerWeapon.Length)
            {
                if (selectedWeapon != -1)
                {
                    playerWeapon[selectedWeapon] = null;
                }
                selectedWeapon = -1;
            }
            else
            {
                selectedWeapon = index;
            }
            SelectedWeaponChanged?.Invoke();
        }

        public void Next(int step)
        {
            var newIndex = selectedWeapon + step;
            // Wraps by snapping rather than by modulo: with 3 slots, 2 + 1 becomes 0 and 0 - 1
            // becomes 2, and any overshoot past the end lands on 0. The new slot may be empty.
            newIndex = newIndex > playerWeapon.Length - 1 ? 0 : newIndex < 0 ? playerWeapon.Length - 1 : newIndex;
            selectedWeapon = newIndex;
            SelectedWeaponChanged?.Invoke();
        }

        /// <summary>
        /// Only empties the array; the count and the selection stay as they were.
        /// </summary>
        public void Clear()
        {
            Array.Clear(playerWeapon, 0, playerWeapon.Length);
        }
    }

    public void SetUseWeaponState(bool state)
    {
        // A counter, not a flag: after two calls with false, two calls with true are needed before
        // CanUnhideWeapon is true again.
        canUseWeapon += state ? -1 : 1;
    }

    public bool IsHiding => isHiding;
    public int StateID => stateID;

    private void Update()
    {
        // While the Thrower blocks shots, firing is turned off every frame, and FireWeapon(true)
        // will not start it.
        if (thrower.IsBlockingShoots) 
        {
            FireWeapon(false);
        }
    }

    private void InvokeSelectedWeaponChanged()
    {
        SelectedWeaponChanged?.Invoke();
    }

    private void OnReload()
    {
        ReloadSave();
    }

    public void CreateWeaponIndex()
    {
        ReloadSave();
    }

    public bool IsTheSameWeapon(BaseItem item)
    {
        if (weaponIndex.Used == null)
            return item == null;
        return weaponIndex.Used.WeaponItem == item;
    }

    public int GetWeaponIndex(BaseItem item)
    {
        return weaponIndex.GetWeaponIndex(item);
    }

    private void SaveSelectedWeaponIndex()
    {
        PlayerSaveManager.AddSave(activeWeapon, weaponIndex.SelectedWeaponIndex);
        PlayerSaveManager.AddSave(visibilityState, weaponIndex.IsHiden);
    }

    public void Init(Player player)
    {
        m_player = player;
    }

    /// <summary>
    /// Restores a weapon into the slot already stored on its item; the weapon is shown only if that
    /// slot is the selected one.
    /// </summary>
    public void CreateWeapon(IconItem icon)
    {
        var weaponItem = (WeaponItem) icon.Item;

        var weaponGo = ObjectManager.Instance.GetObject(weaponItem.ModelPath);
        // Passing false keeps the model's local position, rotation and scale under this transform.
        weaponGo.transform.SetParent(transform, false);
        weaponGo.transform.rotation = transform.rotation;

        var weapon = weaponGo.GetComponent<Weapon>();

        weapon.Initialize(weaponItem, m_player.FPPlayer, m_player.FPCamera);

        weaponIndex.CreateWeapon(weapon);

        if (weaponIndex.Used != null && weaponIndex.Used.Equals(weapon)) 
        {
            weapon.Retrieve(false);
            Singleton<UIManager>.Instance.UpdateWeaponSkin(icon.Image.sprite, weapon);
        }
        else
        {
            weaponGo.SetActive(false);
        }

        // Init waits one frame, then gives the source prefab to each IInitializable in the new
        // instance.
        StartCoroutine(Init(weaponGo, ObjectManager.Instance.GetPrefab(weaponItem.ModelPath)));
        stateID++;
    }

    private IEnumerator Init(GameObject weapon, GameObject original)
    {
        yield return null;
        foreach (var initializable in weapon.GetComponentsInChildren<IInitializable>())
        {
            initializable.Init(original);
        }
    }

    public void EquipWeapon(IconItem icon, bool playSound)
    {
        var weaponItem = (WeaponItem) icon.Item;

        var weaponGo = ObjectManager.Instance.GetObject(weaponItem.ModelPath);
        weaponGo.transform.SetParent(transform, false);
        var weapon = weaponGo.GetComponent<Weapon>();
        weapon.Initialize(weaponItem, m_player.FPPlayer, m_player.FPCamera);
        // Unlike CreateWeapon, this takes the first free slot. The weapon is retrieved only if it
        // ends up as Used, either because it landed in the selected slot or because nothing was
        // selected.
        weaponIndex.AddWeapon(weapon);
        if (weaponIndex.Used != null && weaponIndex.Used.Equals(weapon))
        {
            weapon.Retrieve(playSound);
            Singleton<UIManager>.Instance.UpdateWeaponSkin(icon.Image.sprite, weapon);
        }
        else
        {
            weaponGo.SetActive(false);
            // A weapon stored out of sight still plays its retrieve sound when asked to.
            if (playSound) 
            {
                weapon.PlayRetrieveSound();
            }
        }

        stateID++;
    }

    public void RemoveWeapon(IconItem icon, bool playSound)
    {
        // Three cases: the selected weapon, if shown, goes through the put-away coroutine; the
        // selected weapon, if inactive, is destroyed at once; any other weapon is removed by item.
        if (UsedWeapon != null && UsedWeapon.WeaponItem == icon.Item)
        {
            if (UsedWeapon.gameObject.activeSelf) 
            {
                StartCoroutine(PutAwayWeapon(UsedWeapon, icon, playSound));
            }
            else
            {
                Destroy(UsedWeapon.gameObject);
                weaponIndex.RemoveWeapon();
                Singleton<UIManager>.Instance.HideWeaponSkin();
                Singleton<UIManager>.Instance.HideAmmoCount();
                Singleton<Equpment>.Instance.RemoveWeapon(icon);
            }
        } else
        {
            var weapon = weaponIndex.RemoveWeapon(icon.Item);
            if (weapon)
            {
                weapon.OnRemove(playSound);
                Destroy(weapon.gameObject);
            }
            // The equipment entry is removed even when no slot held the item.
            Singleton<Equpment>.Instance.RemoveWeapon(icon);
        }

        stateID++;
    }

    public void DropWeapon(IconItem icon)
    {
        // The UI is cleared only for the selected weapon; RemoveWeapon(item) keeps the selection
        // index, so Used is null afterwards.
        if (weaponIndex.Used != null && icon.Item == weaponIndex.Used.WeaponItem)
        {
            Singleton<UIManager>.Instance.HideWeaponSkin();
            Singleton<UIManager>.Instance.HideAmmoCount();
            EventManager.Instance.UpdateCrosshair(null);
        }
        var weapon = weaponIndex.RemoveWeapon(icon.Item);
        if (weapon != null) 
        {
            Destroy(weapon.gameObject);
        }
        stateID++;
    }

    IEnumerator PutAwayWeapon(Weapon weapon, IconItem icon, bool playSound)
    {
        // PutAway is started but not awaited, so all the steps below run in the same frame; the
        // Destroy call takes effect at the end of that frame.
        StartCoroutine(weapon.PutAway());
        weapon.OnRemove(playSound);
        weaponIndex.RemoveWeapon();
        Destroy(weapon.gameObject);
        Singleton<UIManager>.Instance.HideWeaponSkin();
        Singleton<UIManager>.Instance.HideAmmoCount();
        Singleton<Equpment>.Instance.RemoveWeapon(icon);
        stateID++;
        yield return null;
    }

    public void FireWeapon(bool enable)
    {
        if (enable && thrower.IsBlockingShoots) 
        {
            return;
        }
        if (weaponIndex.Used != null && weaponIndex.Used.gameObject.activeSelf)
        {
            weaponIndex.Used.Use(enable);
        }
    }

    public void Reload()
    {
        var weapon = weaponIndex.Used as IReloadableWeapon;
        if (weapon != null && weaponIndex.Used.gameObject.activeSelf)
        {
            weapon.Reload();
        }
    }

    public IEnumerator Hide()
    {
        // Waits for PutAway to finish before deactivating, and keeps isHiding and HideWeaponNow
        // true for that whole time.
        if (weaponIndex.Used == null) yield break;

        isHiding = true;
        HideWeaponNow = true;
        weaponIndex.Used.OnRemove(true);
        yield return StartCoroutine(weaponIndex.Used.PutAway());

        weaponIndex.Used.gameObject.SetActive(false);
        weaponIndex.Used.InHideState = true;
        Singleton<UIManager>.Instance.OnHideWeapon(true, weaponIndex.Used);
        HideWeaponNow = false;
        isHiding = false;
    }

    public void Unhide()
    {
        // A selected weapon is needed; while blocked, only the localized message is shown.
        if (!CanUnhideWeapon)
        {
            Singleton<UIManager>.Instance.ShowText((string)cantUseWeaponText);
            return;
        }
        weaponIndex.Used.gameObject.SetActive(true);
        weaponIndex.Used.Retrieve(true);
        weaponIndex.Used.InHideState = false;
    }


    /// <summary>
    /// index is a step for Next and a slot number for Set. The current weapon is put away, with a
    /// wait, only when its GameObject is active; an inactive one is switched away from at once.
    /// </summary>
    public IEnumerator Change(UpdateType update, int index)
    {
        ChangeWeaponNow = true;

        if (update == UpdateType.Next)
        {
            if (weaponIndex.Used != null)
            {
                if (weaponIndex.Used.gameObject.activeSelf)
                {
                    yield return StartCoroutine(weaponIndex.Used.PutAway());

                    weaponIndex.Used.gameObject.SetActive(false);
                    weaponIndex.Next(index);
                } 
                else
                {
                    weaponIndex.Next(index);
                }
            } 
            else
            {
                weaponIndex.Next(index);
            }
        } 
        else if (update == UpdateType.Set && index != weaponIndex.SelectedWeaponIndex)     
        {
            if (weaponIndex.Used != null)
            {
                if (weaponIndex.Used.gameObject.activeSelf)
                {
                    yield return StartCoroutine(weaponIndex.Used.PutAway());

                    weaponIndex.Used.gameObject.SetActive(false);
                    weaponIndex.SetIndex(index);
                }
                else
                {
                    weaponIndex.SetIndex(index);
                }
            }
            else
            {
                weaponIndex.SetIndex(index);
            }
        }

        // Runs on every call, including Set with the slot already selected. A hidden weapon stays
        // inactive and only its skin and hidden state are shown; any other weapon is activated and
        // retrieved.
        if (weaponIndex.Used != null)
        {
            if (weaponIndex.Used.InHideState)
            {
                var icon = Singleton<Equpment>.Instance.GetSprite(weaponIndex.Used.WeaponItem);
                if (icon != null) 
                {
                    Singleton<UIManager>.Instance.UpdateWeaponSkin(icon, weaponIndex.Used);
                    Singleton<UIManager>.Instance.OnHideWeapon(true, weaponIndex.Used);
                }
            } 
            else
            { 
                weaponIndex.Used.gameObject.SetActive(true);
                weaponIndex.Used.Retrieve(true);

                var icon = Singleton<Equpment>.Instance.GetSprite(weaponIndex.Used.WeaponItem);
                if (icon != null)
                {
                    Singleton<UIManager>.Instance.UpdateWeaponSkin(icon, weaponIndex.Used);
                }
            }
        }
        else
        {
            Singleton<UIManager>.Instance.HideWeaponSkin();
            Singleton<UIManager>.Instance.HideAmmoCount();
        }

        ChangeWeaponNow = false;
    }

    /// <summary>
    /// Returns whether the selected weapon supports zoom and is active, which is also whether the
    /// zoom call was passed on.
    /// </summary>
    public bool Zoom(bool enable)
    {
        var zoomable = weaponIndex.Used as IZoomableWeapon;
        var result = zoomable != null && weaponIndex.Used.gameObject.activeSelf;
        if (result) 
        {
            zoomable.Zoom(enable);
        }
        return result;
    }

    public void Move(float speed)
    {
        if (weaponIndex.Used != null && weaponIndex.Used.gameObject.activeSelf)
        {
            weaponIndex.Used.Move(speed);
        }
    }

    public void Retrive()
    {
        // Acts only when the selected weapon is inactive, turning it back on with the retrieve
        // sound.
        if (weaponIndex.Used != null && !weaponIndex.Used.gameObject.activeSelf)
        {
            weaponIndex.Used.gameObject.SetActive(true);
            weaponIndex.Used.Retrieve(true);
            stateID++;
        }
    }

    /// <summary>
    /// Refuses during a change, when there are no weapons, or when the slot holds the selected
    /// weapon. With nothing selected, any slot index is accepted, empty ones included.
    /// </summary>
    public bool CanSetWeapon(int cellIndex)
    {
        if (ChangeWeaponNow)
        {
            return false;
        }
        if (weaponIndex.WeaponCount == 0) 
        {
            return false;
        }
        if (weaponIndex.Used != null)
        {
            var w = weaponIndex.GetWeapon(cellIndex);
            if (weaponIndex.Used == w)
            {
                return false;
            }
        }
        return true;
    }

    private Thrower thrower;
    private Player m_player;

    /// <summary>
    /// Save keys for the per-slot hide flags and the selected slot.
    /// </summary>
    private const string visibilityState = "weaponVisibilityState";
    private const string activeWeapon = "selectedWeaponIndex";

    private int canUseWeapon = 0;
    private bool isHiding = false;

    public enum UpdateType
    {
        Next,
        Set
    }
}
