/*
 * Adjusts the inventory's MaxWeight while this component exists. Init reads an optional "weight"
 * feature and applies the change for the chosen mode, and OnDestroy applies the opposite change so
 * the two cancel out.
 */
using UnityEngine;

public class AddWeightPlayerFeature : MonoBehaviour, IInitializableSpecialItem
{
    public enum Mode
    {
        Add, Remove
    }

    [SerializeField]
    private int amount = 1;
    [SerializeField]
    private Mode mode;

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;
        
        if (specialItem != null)
        {
            var feature = specialItem.Infos.features.Find(x => x.featureName == "weight");
            
            if (feature != null)
            {
                // The float feature value is cast to int, which truncates toward zero, so 2.7
                // becomes 2. Without the feature, the serialized amount stays.
                amount = (int)feature.featureValue;
            }
        }

        switch (mode)
        {
            case Mode.Add:
                Inventory.Instance.MaxWeight += amount;
                break;
            case Mode.Remove:
                Inventory.Instance.MaxWeight -= amount;
                break;
        }
    }
    
    private void OnDestroy()
    {
        // Inventory may already be gone during teardown, and this Unity object check skips the
        // reversal then.
        if (Inventory.Instance)
        {
            switch (mode)
            {
                case Mode.Add:
                    Inventory.Instance.MaxWeight -= amount;
                    break;
                case Mode.Remove:
                    Inventory.Instance.MaxWeight += amount;
                    break;
                
            }
        }
    }
}
