/*
 * Drains or restores player energy each frame by a rate taken from the item's "energy" feature.
 * Reduce drains only while the player runs and moves. Add sets the energy to its current value
 * plus the rate times the frame delta.
 */
using UnityEngine;

public class ChangeStaminaFeature : MonoBehaviour, IInitializableSpecialItem
{    
    public enum Type
    {
        Reduce,
        Add,
    }

    [SerializeField]
    private float amountPerSecond = 1f;
    [SerializeField]
    private Type type = Type.Reduce;

    public float AmountPerSecond => amountPerSecond;

    private void Update()
    {
        // Only the Add branch uses this value. For example, energy 50, rate 2 and delta 0.5 give
        // 51.
        float newValue = Singleton<Player>.Instance.EnergyHandler.Energy + (amountPerSecond * TimeCounter.Instance.DeltaTime);
        
        switch (type)
        {
            case Type.Reduce:
                // Both conditions must hold, so standing still with run active drains nothing.
                if (Singleton<Player>.Instance.FPPlayer.Run.Active &&
                    Singleton<Player>.Instance.FPPlayer.Velocity.Get().magnitude > 0)
                {
                        Singleton<Player>.Instance.EnergyHandler.UseEnergy(amountPerSecond);   
                }
                break;
            case Type.Add:
                Singleton<Player>.Instance.EnergyHandler.ChangeEnergy(newValue);
                break;
        }
    }

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;
        
        if (specialItem != null)
        {
            var feature = specialItem.Infos.features.Find(x => x.featureName == "energy");
            
            if (feature != null)
            {
                amountPerSecond = feature.featureValue;
            }
        }
    }
}
