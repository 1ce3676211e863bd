/*
 * Adds armor to the player's damage handler for as long as this component lives. It uses the
 * item's "armor" feature value when present and removes the same amount again in OnDestroy.
 */
using UnityEngine;

public class ChangeArmorFeature : MonoBehaviour, IInitializableSpecialItem
{    
    [SerializeField]
    private float amount = 10f;

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;
        
        if (specialItem != null)
        {
            var feature = specialItem.Infos.features.Find(x => x.featureName == "armor");
            
            if (feature != null)
            {
                amount = feature.featureValue;
            }
        }

        Singleton<Player>.Instance.DamageHandler.AdditionalArmor += amount;
    }

    private void OnDestroy()
    {
        // The player or its damage handler may be destroyed first during teardown, so the
        // subtraction is skipped then.
        if (Singleton<Player>.Instance != null && Singleton<Player>.Instance.DamageHandler != null)
        {
            Singleton<Player>.Instance.DamageHandler.AdditionalArmor -= amount;
        }
    }
}
