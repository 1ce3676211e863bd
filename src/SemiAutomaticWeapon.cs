/*
 * A firearm base that reacts to the animator leaving its fire and reload states. When the magazine
 * is empty it stops the fire loop and schedules an automatic reload; after a reload it refills the
 * ammo and resumes firing. Its handlers are attached to global events while enabled, so every
 * enabled instance runs them.
 */
using UnityEngine;

public abstract class SemiAutomaticWeapon : Firearm, IReloadableWeapon
{
    [SerializeField]
    private float autoReloadDelay = 0.8f;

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

    protected virtual void OnExitFireState()
    {
        if (m_animator.GetBool("Fire"))
        {
            // Fire stays on only while ammo remains.
            m_animator.SetBool("Fire", holder.Ammo != 0);
        }

        if (holder.Ammo == 0)
        {
            // AutoReload is called by name after autoReloadDelay seconds.
            Invoke(nameof(AutoReload), autoReloadDelay);
        }
    }

    public override void Reload()
    {
        UpdateReloadingSpeed();

        m_animator.SetTrigger(WeaponAnimationParameters.ReloadTrigger);
        Singleton<Player>.Instance.FPPlayer.Reload.Active = true;
    }

    protected virtual void OnExitReloadState()
    {
        holder.ReloadAllAmmo();
        Singleton<Player>.Instance.FPPlayer.Reload.Active = false;
        if (isUsing)
        {
            Use(true);
        }
    }
}
