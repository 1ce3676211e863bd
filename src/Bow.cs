/*
 * Runs the bow through animator events. Reload starts the reload animation and marks the player as
 * reloading, and the holder refills and the arrow reappears only when the reload state exits.
 * Entering the fire state spends one arrow. The handlers are subscribed only while the bow is
 * enabled, so a disabled bow neither fires nor finishes a reload.
 */
using Modules.General.WeaponRecoil;
using UnityEngine;

/// <summary>
/// The player's bow. Its loaded arrow is a child Arrow that flies off as a copy when the fire state
/// starts; a reload takes the next arrow from the inventory and shows the child again.
/// </summary>
public class Bow : Weapon, IReloadableWeapon, IConditionalUsageWeapon
{
    [SerializeField] float effectiveDistance = 30f;
    [SerializeField] RifleAudio audioSound;

    Arrow arrow;

    public override float EffectiveDistance => effectiveDistance;

    protected override void InitAudio()
    {
        audioHolder = audioSound;
    }

    public override void Initialize(WeaponItem weapon, FPPlayerEventHandler fpPlayer, FPCamera fpCamera)
    {
        base.Initialize(weapon, fpPlayer, fpCamera);
        // Passing true finds the arrow even while it is inactive, as it is whenever the bow is
        // empty.
        arrow = GetComponentInChildren<Arrow>(true);
        if (arrow)
        {
            arrow.gameObject.SetActive(holder.Ammo > 0);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.Instance.OnEnterFireState += OnEnterFireState;
        EventManager.Instance.OnExitReloadState += OnExitReloadState;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Unsubscribing here stops the shared EventManager from calling a disabled bow.
        EventManager.Instance.OnEnterFireState -= OnEnterFireState;
        EventManager.Instance.OnExitReloadState -= OnExitReloadState;
    }

    public bool CanBeUsed()
    {
        return holder.Ammo > 0;
    }

    public bool CanReload()
    {
        if (holder.Full)
            return false;
        // PlayerAmmo is counted right after this update, so a reload is offered only while arrows
        // remain for it.
        holder.UpdatePlayerAmmo(false);
        return holder.PlayerAmmo.Count > 0;
    }

    public void Reload()
    {
        UpdateReloadingSpeed();
        m_animator.SetTrigger(WeaponAnimationParameters.ReloadTrigger);
        Singleton<Player>.Instance.FPPlayer.Reload.Active = true;
    }

    void OnEnterFireState(AnimatorStateInfo info)
    {
        // A hidden arrow blocks the shot even when Ammo is above zero, so the arrow's visibility
        // and the count must agree.
        if (holder.Ammo <= 0 || arrow == null || !arrow.gameObject.activeSelf)
            return;
        arrow.Shoot();
        holder.Ammo--;
        if (audioHolder != null && SoundPlayer != null)
        {
            ((ISoundPlayer)SoundPlayer).PlaySound(audioHolder.fire, 0f, 1f);
        }
        m_animator.SetBool(WeaponAnimationParameters.FireTrigger, false);
    }

    void OnExitReloadState()
    {
        // The refill happens when the reload state ends, not in Reload, so the arrow reappears as
        // the animation finishes.
        holder.ReloadAllAmmo();
        if (arrow)
        {
            arrow.gameObject.SetActive(holder.Ammo > 0);
        }
        Singleton<Player>.Instance.FPPlayer.Reload.Active = false;
    }
}
