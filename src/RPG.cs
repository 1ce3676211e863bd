/*
 * Drives a rocket launcher whose loaded rocket is a child RPGRocket, shown or hidden to match the
 * ammo holder. Firing is not started directly: while enabled, the weapon listens for the
 * animator's fire-state event, spends one round, and hands the shot to the rocket along with
 * whether the barrel is blocked. Reloading adds one round at a time. The rocket model reappears
 * through the delayed Activate call, and unloading hides it.
 */
using UnityEngine;
using Sensors;
using Weaponry;

public class RPG : Weapon, IZoomableWeapon, IReloadableWeapon, IOnActivateBulletHandler, IUnloadHandler
{
    [SerializeField]
    Transform   raycastStart;
    [SerializeField]
    Transform   raycastEnd;
    [SerializeField]
    Transform   failExplosionPosition;

    private RPGRocket rocket;
    private bool isZoomed;

    public bool IsZoomed { get { return isZoomed; } }

    public override float EffectiveDistance
    {
        get
        {
            return 0f;
        }
    }

    /// <summary>
    /// True when any collider on the player's hit layers lies on the segment from raycastStart to
    /// raycastEnd; for example, points 1.5 units apart give a 1.5-unit ray. A hit makes the rocket
    /// burst at failExplosionPosition instead of flying.
    /// </summary>
    bool IsPenetrated
    {
        get
        {
            Vector3 direction = raycastEnd.position - raycastStart.position;
            return Physics.Raycast(new Ray(raycastStart.position, direction.normalized),
                                   direction.magnitude,
                                   Singleton<Player>.Instance.HitMaker.HitLayers.value);
        }
    }
    public void Zoom(bool state)
    {
        if (m_animator)
        {
            m_animator.SetTrigger(state ? WeaponAnimationParameters.ZoomOnTrigger : WeaponAnimationParameters.ZoomOffTrigger);
        }

        ProceduralAimHandler procAim = GetComponent<ProceduralAimHandler>();

        if (procAim)
        {
            procAim.SetAimState(state);
        }

        isZoomed = state;
    }

    protected override void InitAudio()
    {
    }

    /// <summary>
    /// Raises and lowers the player's reload flag within this one call, around the animator trigger
    /// and a single-round refill.
    /// </summary>
    public void Reload()
    {
        UpdateReloadingSpeed();

        Singleton<Player>.Instance.FPPlayer.Reload.Active = true;
        m_animator.SetTrigger("Reload");
        holder.ReloadAmmo(1);
        Singleton<Player>.Instance.FPPlayer.Reload.Active = false;
    }

    public bool CanReload()
    {
        if (holder.Full)
        {
            return false;
        }
        // With no spare ammo, the player's count is refreshed once before refusing; a refusal also
        // leaves zoom.
        if (holder.PlayerAmmo.Count == 0)
        {
            holder.UpdatePlayerAmmo(false);
            if (holder.PlayerAmmo.Count == 0)
            {
                if ((this as IZoomableWeapon) != null && (this as IZoomableWeapon).IsZoomed)
                {
                    Singleton<Player>.Instance.FPPlayer.Zoom.TryStop(true);
                    m_animator.SetTrigger(WeaponAnimationParameters.ZoomOffTrigger);
                }

                return false;
            }
        }

        return true;
    }
    public override void Initialize(WeaponItem weapon, FPPlayerEventHandler fpPlayer, FPCamera fpCamera)
    {
        base.Initialize(weapon, fpPlayer, fpCamera);

        rocket = GetComponentInChildren<RPGRocket>();
        if (rocket)
        {
            // A loaded rocket is shown only when the holder has a round.
            rocket.gameObject.SetActive(holder.Ammo > 0);
        }
    }

    public void Activate(int index, float delay)
    {
        StartCoroutine(DoActivateBullet(index, delay));
    }
    System.Collections.IEnumerator DoActivateBullet(int index, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (rocket != null)
        {
            rocket.gameObject.SetActive(true);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.Instance.OnEnterFireState += OnEnterFireState;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.Instance.OnEnterFireState -= OnEnterFireState;
    }
    protected void OnEnterFireState(AnimatorStateInfo info)
    {
        if (rocket)
        {
            // The round is spent before the shot, and nothing is spent when no child rocket was
            // found.
            --holder.Ammo;
            rocket.Shoot(IsPenetrated, failExplosionPosition.position);
        }
    }

    void IUnloadHandler.OnUnload()
    {
        if (rocket)
        {
            rocket.gameObject.SetActive(false);
        }
    }
}
