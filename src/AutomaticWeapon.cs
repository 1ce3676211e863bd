/*
 * Adds reload and fire-state handling for repeating firearms, driven by animator state events.
 * Reload only starts the animation. Ammo is refilled when the reload state exits, and firing then
 * resumes if the weapon is still in use. When the fire state exits on an empty magazine, an
 * automatic reload is requested.
 */
using UnityEngine;
using Modules.General.WeaponRecoil;
using JetBrains.Annotations;

public abstract class AutomaticWeapon : Firearm, IReloadableWeapon
{
    #region CachedVars
    Coroutine fireCoroutine;
    #endregion

    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.Instance.OnExitFireState += OnExitFireState;
        EventManager.Instance.OnExitReloadState += OnExitReloadState;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.Instance.OnExitFireState -= OnExitFireState;
        EventManager.Instance.OnExitReloadState -= OnExitReloadState;
    }
    
    public override void Reload()
    {
        UpdateReloadingSpeed();

        m_animator.SetTrigger(WeaponAnimationParameters.ReloadTrigger);
        Singleton<Player>.Instance.FPPlayer.Reload.Active = true;
    }

    void OnExitReloadState()
    {
        holder.ReloadAllAmmo();
        Singleton<Player>.Instance.FPPlayer.Reload.Active = false;
        if(isUsing)
        {
            Use(true);
        }
    }

    /// <summary>
    /// If the fire state ends with ammo left, any stored fire coroutine is stopped instead.
    /// </summary>
    void OnExitFireState()
    {
        if (holder.Ammo == 0)
        {
            AutoReload();
        }
        else
        {
            if (fireCoroutine != null)
            {
                StopCoroutine(fireCoroutine);
            }
        }
    }
}
