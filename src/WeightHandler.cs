/*
 * Tracks the player's carried-weight state (normal, overloaded or stuck) from weight updates sent
 * by EventManager. Init must run before any update arrives, and DeInit unsubscribes again. On each
 * change it toggles the first-person controller's Stuck state, adjusts the energy growth speed and
 * notifies the player's OnChangeState listeners.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WeightHandler
{
    private Player m_player;
    private EnergyHandler m_energyHandler;
    /// <summary>
    /// Serialized but hidden from the inspector, so it is saved with the owner but not edited by
    /// hand.
    /// </summary>
    [HideInInspector][SerializeField] private STATE state;
    public STATE State => state;
    public delegate void ChangeState(STATE n_state);

    public void Init(Player player, EnergyHandler energyHandler)
    {
        m_player = player;
        m_energyHandler = energyHandler;
        EventManager.Instance.OnUpdatePlayerItemsWeight += Update;
    }

    public void DeInit()
    {
        EventManager.Instance.OnUpdatePlayerItemsWeight -= Update;
    }

    /// <summary>
    /// E.g. with OverloadWeight 80 and MaxWeight 100, a weight of 80 gives None, 100 gives Overload
    /// and 100.5 gives Stuck; a state is applied only when it differs from the current one.
    /// </summary>
    private void Update(float weight)
    {
        // Weight up to OverloadWeight (80% of MaxWeight) is normal, up to MaxWeight inclusive is
        // Overload, and anything heavier is Stuck.
        if (weight <= Inventory.Instance.OverloadWeight)
        {
            if (state != STATE.None)
            {
                SetState(STATE.None);
            }
        }
        else if (weight > Inventory.Instance.OverloadWeight && weight <= Inventory.Instance.MaxWeight)
        {
            if (state != STATE.Overload)
            {
                SetState(STATE.Overload);
            }
        }
        else
        {
            if (state != STATE.Stuck)
            {
                SetState(STATE.Stuck);
            }
        }
    }

    private void SetState(STATE n_state)
    {
        // Keeps GrowthSpeed exactly one lower in Overload or Stuck than in None: only moves into
        // or out of None change it, and the controller's Stuck state is switched off whenever
        // Stuck is left.
        switch (n_state)
        {
            case STATE.None:
                if (state == STATE.Stuck)
                {
                    m_player.FPController.SetState("Stuck", false, false, false);
                }
                m_energyHandler.GrowthSpeed += 1;
                break;
            case STATE.Overload:
                if (state == STATE.Stuck)
                {
                    m_player.FPController.SetState("Stuck", false, false, false);
                }
                else if (state == STATE.None)
                {
                    m_energyHandler.GrowthSpeed -= 1;
                }
                break;
            case STATE.Stuck:
                m_player.FPController.SetState("Stuck", true, false, false);
                if (state == STATE.None)
                {
                    m_energyHandler.GrowthSpeed -= 1;
                }
                break;
        }
        state = n_state;
        if (m_player.OnChangeState != null)
        {
            m_player.OnChangeState(state);
        }
    }

    public enum STATE
    {
        None,
        Overload,
        Stuck
    }
}
