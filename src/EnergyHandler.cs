using UnityEngine;

/// <summary>
/// The player's stamina, from 0 to maxEnergy: running and jumping spend it, rest restores it at
/// GrowthSpeed a second. At zero the run stops.
/// </summary>
[System.Serializable]
public class EnergyHandler
{
    [SerializeField]
    float maxEnergy = 100f;

    [SerializeField]
    float defaultGrowthSpeed = 5f;

    [SerializeField]
    float runCostPerSecond = 10f;

    [SerializeField]
    float jumpCost = 10f;

    Player m_player;
    float energy;
    float growthSpeed;
    float reduceEnergySpeed = 1f;
    float consumingRatio = 1f;

    public float Energy
    {
        get { return energy; }
        set
        {
            energy = Mathf.Clamp(value, 0f, maxEnergy);
            if (m_player != null && m_player.OnUpdateEnergy != null)
            {
                m_player.OnUpdateEnergy(energy);
            }
        }
    }

    /// <summary>
    /// Energy restored each second while the player does not run.
    /// </summary>
    public float GrowthSpeed
    {
        get { return growthSpeed; }
        set { growthSpeed = value; }
    }

    /// <summary>
    /// Scales what running, jumping and items spend; the energy cheat sets it (0 spends nothing).
    /// </summary>
    public float ReduceEnergySpeed
    {
        get { return reduceEnergySpeed; }
        set { reduceEnergySpeed = value; }
    }

    /// <summary>
    /// Scales what running and jumping spend; item scripts change it.
    /// </summary>
    public float ConsumingRatio
    {
        get { return consumingRatio; }
        set { consumingRatio = value; }
    }

    public void Init(Player player)
    {
        m_player = player;
        growthSpeed = defaultGrowthSpeed;
        Energy = maxEnergy;
        player.FPPlayer.Jump.StartCallbacks += OnJump;
    }

    /// <summary>
    /// Called each frame with the player's ground speed: running spends, anything else rests.
    /// </summary>
    public void ReduceEnergy(float speed)
    {
        if (m_player.FPPlayer.Run.Active && speed > 0f)
        {
            Energy -= runCostPerSecond * consumingRatio * reduceEnergySpeed * Time.deltaTime;
            if (energy <= 0f)
            {
                m_player.FPPlayer.Run.Stop();
            }
        }
        else
        {
            Energy += growthSpeed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Spends amountPerSecond for this frame.
    /// </summary>
    public void UseEnergy(float amountPerSecond)
    {
        Energy -= amountPerSecond * reduceEnergySpeed * Time.deltaTime;
    }

    public void ChangeEnergy(float newEnergy)
    {
        Energy = newEnergy;
    }

    /// <summary>
    /// Full energy and the default growth, as a new life starts.
    /// </summary>
    public void ResetEnergy()
    {
        growthSpeed = defaultGrowthSpeed;
        Energy = maxEnergy;
    }

    void OnJump()
    {
        Energy -= jumpCost * consumingRatio * reduceEnergySpeed;
    }
}
