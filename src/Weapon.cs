using System.Collections;
using Modules.General.WeaponRecoil;
using UnityEngine;

/// <summary>
/// Base of every weapon the player holds. PlayerWeapon initializes it with its item, shows it with
/// Retrieve, hides it with PutAway and OnRemove, and passes fire, run and move input to it. The
/// animator drives the rest: its state handlers raise EventManager's fire, reload and zoom events.
/// </summary>
public abstract class Weapon : MonoBehaviour
{
    [SerializeField] protected Animator m_animator;
    [SerializeField] bool canRun = true;
    [SerializeField] bool canJump = true;
    [SerializeField] CrosshairSetup crosshairView;
    [SerializeField] MonoBehaviour soundPlayer;
    [SerializeField] AudioClip retrieveSound;
    [SerializeField] AudioClip removeSound;
    /// <summary>
    /// Animator speed of the reload states at comfort 50 (of 100); comfort 100 reloads half as fast
    /// again, comfort 0 at half speed.
    /// </summary>
    [SerializeField] float reloadingSpeed = 1f;
    /// <summary>
    /// PutAway waits for the put-away state to end, but no longer than this many seconds.
    /// </summary>
    [SerializeField] float putAwayTime = 1f;

    protected RifleAudio audioHolder;
    protected AmmoHolder holder;
    protected bool isUsing;
    protected bool hadMissfire;

    public WeaponItem WeaponItem { get; private set; }

    public bool InHideState { get; set; }

    public bool CanRun => canRun;

    public bool CanJump => canJump;

    public CrosshairSetup CrosshairView => crosshairView;

    /// <summary>
    /// The scope of a sniper weapon; null for weapons without one.
    /// </summary>
    public GunSight Sight => GetComponent<GunSight>();

    /// <summary>
    /// Distance up to which the crosshair treats an aimed enemy as reachable.
    /// </summary>
    public abstract float EffectiveDistance { get; }

    /// <summary>
    /// The weapon's sound source, the serialized one or the first ISoundPlayer among its children.
    /// </summary>
    protected MonoBehaviour SoundPlayer
    {
        get
        {
            if (soundPlayer == null)
            {
                soundPlayer = GetComponentInChildren<ISoundPlayer>(true) as MonoBehaviour;
            }
            return soundPlayer;
        }
    }

    protected abstract void InitAudio();

    protected virtual void Awake()
    {
        if (m_animator == null)
        {
            m_animator = GetComponentInChildren<Animator>(true);
        }
        InitAudio();
    }

    protected virtual void OnEnable()
    {
        EventManager.Instance.OnExitPutAwayState += OnExitPutAwayState;
    }

    protected virtual void OnDisable()
    {
        EventManager.Instance.OnExitPutAwayState -= OnExitPutAwayState;
        isUsing = false;
    }

    public virtual void Initialize(WeaponItem weapon, FPPlayerEventHandler fpPlayer, FPCamera fpCamera)
    {
        WeaponItem = weapon;
        holder = new AmmoHolder(weapon);
        foreach (var attachment in GetComponentsInChildren<WeaponAttachment>(true))
        {
            attachment.UpdateState();
        }
    }

    /// <summary>
    /// Fire input: the animator's Fire flag follows it while the button is held.
    /// </summary>
    public void Use(bool enable)
    {
        isUsing = enable;
        if (m_animator)
        {
            m_animator.SetBool(WeaponAnimationParameters.FireTrigger, enable);
        }
    }

    public void Move(float speed)
    {
        if (m_animator)
        {
            m_animator.SetFloat("Speed", speed);
        }
    }

    public void Run(bool state)
    {
        if (m_animator)
        {
            m_animator.SetBool("Run", state);
        }
    }

    public virtual void Retrieve(bool playSound)
    {
        putAway = false;
        if (playSound)
        {
            PlayRetrieveSound();
        }
        UpdateAmmoView();
        EventManager.Instance.UpdateCrosshair(crosshairView);
        EventManager.Instance.SendOnWeaponWeared(this);
    }

    public void PlayRetrieveSound()
    {
        if (retrieveSound)
        {
            AudioManager.Instance.PlaySound(retrieveSound);
        }
    }

    public void OnRemove(bool playSound)
    {
        Use(false);
        if (playSound && removeSound)
        {
            AudioManager.Instance.PlaySound(removeSound);
        }
        EventManager.Instance.SendWeaponTakeOff(this);
    }

    /// <summary>
    /// Plays the put-away animation and ends when its state is left.
    /// </summary>
    public IEnumerator PutAway()
    {
        putAway = false;
        if (m_animator)
        {
            m_animator.SetTrigger("PutAway");
        }
        float endTime = Time.time + putAwayTime;
        while (!putAway && Time.time < endTime)
        {
            yield return null;
        }
    }

    bool putAway;

    void OnExitPutAwayState()
    {
        putAway = true;
    }

    /// <summary>
    /// Called when the player's stack of some ammo changed; refreshes the reserve if it is this
    /// weapon's ammo.
    /// </summary>
    public void CheckAmmo(AmmoItem ammo)
    {
        if (holder != null && ammo != null && ammo.Equals(WeaponItem.Ammo))
        {
            UpdateAmmoView();
        }
    }

    public void UpdateAmmoView()
    {
        if (holder == null)
            return;
        holder.UpdatePlayerAmmo(true);
    }

    /// <summary>
    /// Reload animations run faster on more comfortable weapons; comfort, like accuracy, runs from 0
    /// to 100.
    /// </summary>
    protected void UpdateReloadingSpeed()
    {
        if (m_animator)
        {
            m_animator.SetFloat("ReloadSpeed", reloadingSpeed * (0.5f + Mathf.Clamp01(WeaponItem.Comfort * 0.01f)));
        }
    }

    /// <summary>
    /// The weapon's magazine (its item's ammo) and the player's reserve of the same ammo in the
    /// inventory, between which reloading moves rounds.
    /// </summary>
    public class AmmoHolder
    {
        readonly WeaponItem weapon;
        AmmoItem playerAmmo;

        public AmmoHolder(WeaponItem weapon)
        {
            this.weapon = weapon;
            UpdatePlayerAmmo(false);
        }

        public WeaponItem Weapon => weapon;

        /// <summary>
        /// Rounds in the magazine; every change is announced through EventManager.OnAmmoChanged.
        /// </summary>
        public int Ammo
        {
            get => weapon.Ammo.Count;
            set
            {
                int previous = weapon.Ammo.Count;
                weapon.Ammo.Count = value;
                EventManager.Instance.SendOnAmmoChanged(value, previous);
            }
        }

        public bool Full => Ammo >= weapon.AmmoCount;

        /// <summary>
        /// The inventory's stack of this weapon's ammo, or an empty stack when there is none.
        /// </summary>
        public AmmoItem PlayerAmmo => playerAmmo;

        /// <summary>
        /// How many rounds a reload can move now: the free room, at most the reserve.
        /// </summary>
        public int ReloadPossibility => Mathf.Max(0, Mathf.Min(weapon.AmmoCount - Ammo, playerAmmo.Count));

        public void UpdatePlayerAmmo(bool updateView)
        {
            IconItem icon = Inventory.Instance != null ? Inventory.Instance.GetAmmoIcon(weapon) : null;
            if (icon != null)
            {
                playerAmmo = (AmmoItem)icon.Item;
            }
            else
            {
                playerAmmo = (AmmoItem)weapon.Ammo.Copy();
                playerAmmo.Count = 0;
            }
            if (updateView)
            {
                EventManager.Instance.SendOnAmmoChanged(Ammo, Ammo);
            }
        }

        public void ReloadAllAmmo()
        {
            ReloadAmmo(ReloadPossibility);
        }

        /// <summary>
        /// Moves up to count rounds from the reserve into the magazine; an emptied reserve stack
        /// leaves the inventory.
        /// </summary>
        public void ReloadAmmo(int count)
        {
            UpdatePlayerAmmo(false);
            int moved = Mathf.Min(count, ReloadPossibility);
            if (moved <= 0)
                return;
            playerAmmo.Count -= moved;
            if (playerAmmo.Count <= 0 && Inventory.Instance != null)
            {
                Inventory.Instance.Remove(playerAmmo);
            }
            Ammo += moved;
            UpdatePlayerAmmo(false);
        }
    }
}
