/*
 * Lowers the player's radiation each frame by a per-second rate, scaled by the frame delta. The
 * rate comes from the item's "antiradin" feature when present.
 */
using UnityEngine;

public class DeradiatePlayerFeature : MonoBehaviour, IInitializableSpecialItem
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
                // The handler is searched for once and cached, and the search repeats only while
                // none is found.
                radiationHandler = FindObjectOfType<RadiationHandler>();
            }

            return radiationHandler;
        }
    }

    private void Update()
    {
        // For example, rate 5 and delta 0.02 remove 0.1 radiation this frame.
        this.RadiationHandler.Deradiate(amountPerSecond * TimeCounter.Instance.DeltaTime);
    }

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;

        if (specialItem != null)
        {
            var feature = specialItem.Infos.features.Find(x => x.featureName == "antiradin");
            
            if (feature != null)
            {
                amountPerSecond = feature.featureValue;
            }
        }
    }
}
