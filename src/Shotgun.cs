/*
 * Drives a shotgun whose damage is split across several pellets and whose reloading is run by the
 * animator. Reload sends the animator the number of shells to load and a reload flag. For the
 * Basic type, OnReload tops up the holder on each call and clears the flag once nothing more fits.
 * For the Clip type, everything is refilled when the reload state exits. Animator state events are
 * subscribed in OnEnable and removed in OnDisable, and entering the fire state cancels a reload in
 * progress.
 */
using UnityEngine;

[System.Serializable]
public class Shotgun : Firearm, IReloadableWeapon, IZoomableWeapon, IReloadBulletsListener
{
    /// <summary>
    /// When set, the pump flag is written to the animator in OnEnable and Initialize; when cleared,
    /// nothing is written.
    /// </summary>
    [SerializeField]
    bool pumpAfterShoot = true;
    /// <summary>
    /// Number of Bullet objects spawned per shot; the weapon damage is divided evenly among them.
    /// </summary>
    [SerializeField]
    protected int roundsCount = 1;
    /// <summary>
    /// Divides the ammo actually spent to scale pellet damage, so equal shootsCount and
    /// bulletsPerShoot give full damage on a full shot.
    /// </summary>
    [SerializeField]
    protected int shootsCount = 1;
    [SerializeField]
    protected int bulletsPerShoot = 1;

    /// <summary>
    /// Basic loads through OnReload calls; Clip refills all ammo at once when the reload state
    /// exits.
    /// </summary>
    public enum ShotgunReloadType
    {
        Basic,
        Clip
    }

    [SerializeField]
    private ShotgunReloadType reloadType;

    [SerializeField]
    ShotgunAudio audioSound;

    Coroutine checkReloadState;


    public override bool IsOneShoot
    {
        get
        {
            return true;
        }
    }
    protected override bool UsingAccuracyPerk
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// True only when the player has spare ammo and the loaded ammo is below the weapon's capacity.
    /// </summary>
    protected bool ReloadCheck()
    {
        return holder.PlayerAmmo.Count > 0 && holder.Ammo < holder.Weapon.AmmoCount;
    }




    protected override void OnEnable()
    {
        base.OnEnable();

        EventManager.Instance.OnEnterReloadState  += OnEnterReloadState;
        EventManager.Instance.OnExitReloadState   += OnExitReloadState;
        EventManager.Instance.OnEnterFireState    += OnEnterFireState;
        EventManager.Instance.OnExitFireState     += OnExitFireState;

        SetPumpAfterShot();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        EventManager.Instance.OnEnterReloadState -= OnEnterReloadState;
        EventManager.Instance.OnExitReloadState -= OnExitReloadState;
        EventManager.Instance.OnEnterFireState -= OnEnterFireState;
        EventManager.Instance.OnExitFireState -= OnExitFireState;
    }

    protected override void InitAudio()
    {
        audioHolder = audioSound;
    }

    protected virtual void OnEnterFireState(AnimatorStateInfo info)
    {
        // Firing interrupts a reload by clearing both the animator's reload flag and the player's
        // reload state.
        m_animator.SetBool(WeaponAnimationParameters.ReloadTrigger, false);
        if(Player.Instance.FPPlayer.Reload.Active)
        {
            Player.Instance.FPPlayer.Reload.Active = false;
        }
    }

    protected void OnExitFireState()
    {
        CheckAutoReload();
    }

    protected void CheckAutoReload()
    {
        if (holder.Ammo <= 0)
        {
            AutoReload();
        }
    }

    public override void Reload()
    {
        UpdateReloadingSpeed();
        // Without spare ammo nothing reaches the animator, so no reload starts; ReloadPossibility
        // tells the animation how many shells to load.
        if (holder.PlayerAmmo.Count > 0)
        {
            m_animator.SetInteger(WeaponAnimationParameters.AmmoToReloadHash, holder.ReloadPossibility);
            m_animator.SetBool(WeaponAnimationParameters.ReloadTrigger, true);
        }
    }

    protected void OnEnterReloadState(AnimatorStateInfo info)
    {
    }

    protected virtual void ReloadClip()
    {
        holder.ReloadAllAmmo();
        m_animator.SetBool(WeaponAnimationParameters.ReloadTrigger, false);
    }

    protected void OnExitReloadState()
    {
        if (reloadType == ShotgunReloadType.Clip)
            ReloadClip();
        // The player's reload state ends here for both reload types.
        Player.Instance.FPPlayer.Reload.Active = false;

        // An optional AmmoVisibilityListener on the same object is told to hide its ammo.
        AmmoVisibilityListener ammoListener = GetComponent<AmmoVisibilityListener>();
        if (ammoListener)
            ammoListener.HideAmmo();
    }

    public override void Initialize(WeaponItem weapon, FPPlayerEventHandler fpPlayer, FPCamera fpCamera)
    {
        base.Initialize(weapon, fpPlayer, fpCamera);
        SetPumpAfterShot();
    }

    private void SetPumpAfterShot()
    {
        if (m_animator && pumpAfterShoot)
        {
            m_animator.SetBool(WeaponAnimationParameters.PumpAfterShootHash, pumpAfterShoot);
        }
    }

#region IReloadBulletsListener IMPLEMENT

    public void OnReload(int count)
    {
        // Each call adds count rounds and refreshes the remaining amount; the reload flag stays on
        // while ReloadPossibility is nonzero, so reloading continues until no more fits.
        holder.ReloadAmmo(count);
        m_animator.SetInteger(WeaponAnimationParameters.AmmoToReloadHash, holder.ReloadPossibility);
        m_animator.SetBool("Reload", holder.ReloadPossibility != 0);
    }

#endregion

    protected override void OnShoot()
    {
        // With Ammo 1, bulletsPerShoot 2, shootsCount 2, roundsCount 8 and Damage 80, one round is
        // spent, the multiplier is 0.5, and each of the 8 pellets deals 80/8*0.5 = 5.
        int realBulletsPerShoot = Mathf.Min(holder.Ammo, bulletsPerShoot);

        float multiplier = (float)realBulletsPerShoot / shootsCount;

        holder.Ammo -= realBulletsPerShoot;

        for (int i = 0; i < roundsCount; i++)
        {
            var weaponItem = holder.Weapon;

            Use(new Bullet(weaponItem.Damage / roundsCount * multiplier,
                fireRange, Dispersion,
                damageModifierOverDistance,
                maxPenetrationsCount,
                penetrationPower,
                penetrationPowerOverDistance,
                forceOverDistance));
        }

        if (flash)
        {
            flash.Show();
        }

        Eject();

        ((ISoundPlayer)SoundPlayer).PlaySound(audioSound.fire, 0f, 1f);

        // A magazine emptied by this shot starts an automatic reload at once.
        CheckAutoReload();
    }
}
