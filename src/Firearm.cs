/*
 * Shared base for guns that use ammo. Each shot builds a Bullet from weapon stats, perks and
 * upgrades, hands it to the OnFireBullet event with either the camera or the muzzle as its origin,
 * then flashes, ejects a shell, plays a sound and spends one round. Animator triggers drive zoom,
 * reload and fire timing. The weapon learns of state changes only through EventManager events,
 * which it subscribes to in OnEnable and drops in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Utils.Extensions;

public abstract class Firearm : Weapon, IReloadableWeapon, IConditionalUsageWeapon, IEjector, IFireEmptyHandler
{
    /// <summary>
    /// A flat bonus added to every bullet's damage after the perk factor; ChangeAdditionalDamage
    /// grows it.
    /// </summary>
    [SerializeField] protected float additionalDamage = 0;
    [SerializeField] float cameraHitDistance = 4.5f;
    [SerializeField] Transform gunRaycastStart;
    [SerializeField] Transform gunRaycastEnd;
    [SerializeField] protected float zoomedAccuracyScaler = 2;
    [SerializeField] protected float normalAccurasyScaler = 1;
    [SerializeField] protected int maxPenetrationsCount = 1;
    [SerializeField] protected float penetrationPower = 50;
    /// <summary>
    /// These curves go into each Bullet unchanged. By default, penetration falls from 1 to 0, the
    /// damage modifier stays at 1, and force drops from 20 to 5 across the 0–1 range.
    /// </summary>
    [SerializeField] protected AnimationCurve penetrationPowerOverDistance = AnimationCurve.Linear(0,1,1,0);
    [SerializeField] protected AnimationCurve damageModifierOverDistance = AnimationCurve.Linear(0,1,1,1);
    [SerializeField] protected AnimationCurve forceOverDistance = AnimationCurve.Linear(0,20,1,5);
    [SerializeField] protected float fireRange = 100;

    [SerializeField] float cameraShakeFactor = 0.1f;

    /// <summary>
    /// The animator's FireRate value. Initialize replaces it with a tenth of the weapon item's rate
    /// when that rate is positive.
    /// </summary>
    [HideInInspector] [SerializeField] protected float fireRate = 1f;

    [SerializeField] protected AmmoShell ammoShell;
    [SerializeField] protected MuzzleFlash flash;
    [SerializeField] Transform shootingPlace;

    /// <summary>
    /// Extra spread from upgrades, added before the zoom or normal scaler is applied; the sum is
    /// floored at 0.
    /// </summary>
    protected float dispersion = 0;

    public abstract bool IsOneShoot { get; }
    public abstract void Reload();
    
    /// <summary>
    /// Only OnZoom changes this, on zoom-state events. The IsZoomed setter does not.
    /// </summary>
    bool isZoomed = false;

    public override float EffectiveDistance => FireRange;

    public void ChangeAdditionalDamage(float amount)
    {
        additionalDamage += amount;
    }

    /// <summary>
    /// A perk multiplier looked up by the current level of the weapon_usage stat.
    /// </summary>
    float DamageFactor => StatStateHolder.Instance.Perks.weaponer[StatStateHolder.Instance["weapon_usage"].Level];

    public void ChangeAdditionalFireRange(float amount)
    {
        fireRange += amount;
    }

    public void ChangeAdditionalDispersion(float amount)
    {
        dispersion += amount;
    }

    /// <summary>
    /// The most recently registered overrider supplies the shot sound. Removing it falls back to
    /// the previous overrider or to the default fire clip.
    /// </summary>
    protected List<ShootSoundOverrider> shootSoundOverriders = new List<ShootSoundOverrider>();

    public void RegisterShootSoundOverrider(ShootSoundOverrider overrider)
    {
        shootSoundOverriders.Add(overrider);
    }

    public void UnregisterShootSoundOverrider(ShootSoundOverrider overrider)
    {
        shootSoundOverriders.Remove(overrider);
    }
    
    protected float Dispersion
    {
        get 
        {
            // An Accuracy of 80 gives (100-80)*0.01 = 0.2, times 0.1 = 0.02 base spread; zoomed
            // with a scaler of 2 and no extra dispersion, that becomes 0.01. An Accuracy of 100 or
            // more clamps to 0.
            float accuracy = Mathf.Clamp01((100 - holder.Weapon.Accuracy) * 0.01f) * 0.1f;
            
            if(this is IZoomableWeapon zw)
            {
                if(zw.IsZoomed)
                {
                    return Mathf.Max(0, accuracy + dispersion) / zoomedAccuracyScaler;
                }
                else
                {
                    return Mathf.Max(0, accuracy + dispersion) / normalAccurasyScaler;    
                }
            }
            else
            {
                return Mathf.Max(0, accuracy + dispersion) / normalAccurasyScaler;
            }
        }
    }

    public AmmoItem PlayerAmmo => holder.PlayerAmmo;
    
    public bool IsZoomed {
        get {
            return isZoomed;
        } 
        // The setter only fires the zoom animator trigger. The stored flag changes later, when the
        // zoom state is entered or exited.
        set {
            if(IsZoomed == value)
                return;
            Zoom(value);
        }
    }

    protected virtual bool UsingAccuracyPerk => true;

    /// <summary>
    /// Multiplies the spread; subclasses can opt out and get a factor of 1.
    /// </summary>
    protected float AccuracyFactor => UsingAccuracyPerk 
        ? StatStateHolder.Instance.Perks.accuracy[StatStateHolder.Instance["accuracy"].Level] 
        : 1f;

    /// <summary>
    /// The shell inherits the velocity of the CharacterController on the root object.
    /// </summary>
    protected virtual void Start() {
        ammoShell.Init(transform.root.GetComponent<CharacterController>());
    }

    /// <summary>
    /// Does nothing when the magazine is empty. Otherwise, damage = weapon damage × DamageFactor +
    /// additionalDamage (30 × 1.2 + 5 = 41), and spread is Dispersion × AccuracyFactor.
    /// </summary>
    protected virtual void OnShoot()
    {
        if(holder.Ammo <= 0)
            return;
        Use(new Bullet(holder.Weapon.Damage * DamageFactor + additionalDamage, fireRange, Dispersion * AccuracyFactor, damageModifierOverDistance, maxPenetrationsCount, penetrationPower, penetrationPowerOverDistance, forceOverDistance));

        if (flash)
            flash.Show();

        Eject();

        ((ISoundPlayer)SoundPlayer).PlaySound(shootSoundOverriders.Count > 0 ? shootSoundOverriders[shootSoundOverriders.Count - 1].Clip : audioHolder.fire, 0f, 1f);
        // Firing the last round clears the animator's FireTrigger bool.
        holder.Ammo--;
        if(holder.Ammo <= 0)
            m_animator.SetBool(WeaponAnimationParameters.FireTrigger, false);
    }

    protected override void OnEnable() 
    {
        base.OnEnable();
        EventManager.Instance.OnEnterZoomState += OnEnterZoomState;
        EventManager.Instance.OnExitZoomState += OnExitZoomState;
        EventManager.Instance.OnEnterReloadState += OnEnterReloadState;

        // The parameter is set only if the controller defines it, since Unity warns when a missing
        // parameter is set.
        if(Array.Find(m_animator.parameters, x => x.nameHash == WeaponAnimationParameters.IsOneShotWeapon) != null)
        {
            m_animator.SetBool(WeaponAnimationParameters.IsOneShotWeapon, IsOneShoot);
        }
    }

    protected override void OnDisable() 
    {
        // Any active zoom is cancelled through the animator before the events are dropped.
        if(this is IZoomableWeapon zw && zw.IsZoomed)
        {
            zw.Zoom(false);
        }

        base.OnDisable();
        EventManager.Instance.OnEnterZoomState -= OnEnterZoomState;
        EventManager.Instance.OnExitZoomState -= OnExitZoomState;
        EventManager.Instance.OnEnterReloadState -= OnEnterReloadState;
    }

    /// <summary>
    /// Entering a reload clears the misfire flag, so CanReload no longer forces a reload.
    /// </summary>
    void OnEnterReloadState(AnimatorStateInfo info)
    {
        hadMissfire = false;
    }

    /// <summary>
    /// Shots start at the camera in three cases: when zoomed, when something on the hit layers lies
    /// within cameraHitDistance ahead of the camera, or when the gunRaycastStart-to-gunRaycastEnd
    /// segment is blocked. Otherwise they start at shootingPlace.
    /// </summary>
    private bool ShouldShootFromCamera {
        get 
        {
            if(isZoomed)
            {
                return true;
            }
            else 
            {
                var camera = Singleton<Player>.Instance.FPCamera;

                if(Physics.Raycast(new Ray(camera.transform.position, camera.transform.forward), cameraHitDistance, Singleton<Player>.Instance.HitMaker.HitLayers.value))
                {
                    return true;
                }
                
                var dir = gunRaycastEnd.position - gunRaycastStart.position;
                return Physics.Raycast(new Ray(gunRaycastStart.position, dir.normalized), dir.magnitude, Singleton<Player>.Instance.HitMaker.HitLayers.value);
            }
        }
    }

    public float FireRange
    {
        get
        {
            return fireRange;
        }
    }

    public void Shoot()
    {
        OnShoot();
    }


    /// <summary>
    /// While no listener is attached to OnFireBullet, nothing is fired and there is no shake.
    /// </summary>
    protected virtual void Use(Bullet bullet) {
        if(EventManager.Instance.OnFireBullet != null)
        {
            var shootFromCamera = ShouldShootFromCamera;

            EventManager.Instance.OnFireBullet(bullet, shootFromCamera ? Singleton<Player>.Instance.FPCamera.transform : shootingPlace);

            // By operator precedence, this shakes for any non-zoomable gun, and for zoomable ones
            // only while zoomed with a positive shake factor.
            if (!(this is IZoomableWeapon zw) || zw.IsZoomed && cameraShakeFactor > 0)
                ShakeWeapon();
        }
    }

    void ShakeWeapon() {
        FPCamera.AddForce2(UnityEngine.Random.insideUnitCircle * cameraShakeFactor);
    }

    void OnEnterZoomState()
    {
        OnZoom(true);
    }

    /// <summary>
    /// Stores the flag and pushes the aim state to every ProceduralAimHandler under this weapon.
    /// </summary>
    void OnZoom(bool state)
    {
        isZoomed = state;
        aimHandlers.Clear();
        GetComponentsInChildren(aimHandlers);
        foreach(var child in aimHandlers)
        {
            child.SetAimState(state);
        }
        
    }

    /// <summary>
    /// A static buffer shared by all firearms and refilled on each zoom change.
    /// </summary>
    static List<ProceduralAimHandler> aimHandlers = new List<ProceduralAimHandler>();

    void OnExitZoomState() {
        OnZoom(false);
    }

    /// <summary>
    /// A full magazine refuses a reload unless a misfire happened. With no reserve ammo, the count
    /// is refreshed once; if it is still zero, any zoom is stopped and the reload is refused.
    /// </summary>
    public virtual bool CanReload()
    {
        if (holder.Full && hadMissfire == false)
            return false;
        if (holder.PlayerAmmo.Count == 0 && hadMissfire == false) {
            holder.UpdatePlayerAmmo(false);
            if (holder.PlayerAmmo.Count == 0) {

                if (this is IZoomableWeapon zw && zw.IsZoomed) {
                    Singleton<Player>.Instance.FPPlayer.Zoom.TryStop(true);
                    m_animator.SetTrigger(WeaponAnimationParameters.ZoomOffTrigger);
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks the weapon item's Ammo count, not the loaded magazine.
    /// </summary>
    public bool CanBeUsed()
    {
        return holder.Weapon.Ammo.Count > 0;
    }

    /// <summary>
    /// Only requests the animator transition; without an animator it does nothing.
    /// </summary>
    public void Zoom(bool enable) 
    {
        if(m_animator) 
            m_animator.SetTrigger(enable ? WeaponAnimationParameters.ZoomOnTrigger : WeaponAnimationParameters.ZoomOffTrigger);
    }

    public override void Retrieve(bool playSound)
    {
        base.Retrieve(playSound);
        m_animator.SetFloat("FireRate", fireRate);
    }

    /// <summary>
    /// If the reload activity refuses to start, zoom and attack are stopped instead.
    /// </summary>
    protected void AutoReload() 
    {
        if(Singleton<Player>.Instance.FPPlayer.Reload.TryStart(true) == false)
        {
            if(Singleton<Player>.Instance.FPPlayer.Zoom.Active)
            {
                Singleton<Player>.Instance.FPPlayer.Zoom.Stop(0);
            }
            if(Singleton<Player>.Instance.FPPlayer.Attack.Active)
            {
                Singleton<Player>.Instance.FPPlayer.Attack.Stop(0);
            }
        }
    }
    
    /// <summary>
    /// Plays the empty clip only while the magazine is at or below zero.
    /// </summary>
    public void OnEmptyFire()
    {
        if(holder.Ammo <= 0)
        {
            ((ISoundPlayer)SoundPlayer).PlaySound(audioHolder.empty, 0f, 1f);
        }
    }

    public override void Initialize(WeaponItem weapon, FPPlayerEventHandler fpPlayer, FPCamera fpCamera)
    {
        base.Initialize(weapon, fpPlayer, fpCamera);
        // A rate of 10 gives an animator FireRate of 1. Zero or negative rates keep the serialized
        // value.
        if(weapon.FireRate > 0)
            fireRate = weapon.FireRate * 0.1f; 
        m_animator.SetFloat("FireRate", fireRate);
    }

    public void Eject()
    {
        ammoShell.Eject();
    }
}
