/*
 * Heals the player each frame by a per-second rate, scaled by the frame delta. The rate comes from
 * the item's "heal" feature when present, and the damage handler is found once and cached.
 */
using UnityEngine;

public class HealPlayerFeature : MonoBehaviour, IInitializableSpecialItem
{    
    private FPPlayerDamageHandler playerDamageHandler;
    [SerializeField]
    private float amountPerSecond = 1f;

    public float AmountPerSecond => amountPerSecond;

    private FPPlayerDamageHandler PlayerDamageHandler
    {
        get
        {
            if (playerDamageHandler == null)
            {
                // The search repeats only while no handler has been found.
                playerDamageHandler = FindObjectOfType<FPPlayerDamageHandler>();
            }

            return playerDamageHandler;
        }
    }

    void Update()
    {
        // For example, rate 3 and delta 0.02 heal 0.06 this frame.
        this.PlayerDamageHandler.Heal(amountPerSecond * TimeCounter.Instance.DeltaTime);
    }

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;

        if (specialItem != null)
        {
            var feature = specialItem.Infos.features.Find(x => x.featureName == "heal");
            
            if (feature != null)
            {
                amountPerSecond = feature.featureValue;
            }
        }
    }
}
