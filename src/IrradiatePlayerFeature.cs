/*
 * Raises the player's radiation each frame by a per-second rate, scaled by the frame delta. The
 * rate comes from the item's "radiation" feature when present.
 */
using UnityEngine;

public class IrradiatePlayerFeature : MonoBehaviour, IInitializableSpecialItem
{    
    private RadiationHandler radiationHandler;
    
    [SerializeField]
    private float amountPerSecond = 1f;

    public float AmountPerSecond => amountPerSecond;

    private RadiationHandler RadiationHandler
    {
        get
        {
            if (radiationHandler == null)
            {                
                // The handler is cached after the first successful search.
                radiationHandler = FindObjectOfType<RadiationHandler>();
            }

            return radiationHandler;
        }
    }

    private void Update()
    {
        // For example, rate 0.5 and delta 0.02 add 0.01 radiation this frame.
        this.RadiationHandler.Irradiate(amountPerSecond * TimeCounter.Instance.DeltaTime);
    }

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;

        if (specialItem != null)
        {
            var feature = specialItem.Infos.features.Find(x => x.featureName == "radiation");
            
            if (feature != null)
            {
                amountPerSecond = feature.featureValue;
            }
        }
    }
}
