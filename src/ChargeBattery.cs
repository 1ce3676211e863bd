/*
 * Recharges the scene's flashlight each frame by a rate from the item's "battery" feature, and
 * pauses while the light blinks.
 */
using UnityEngine;

public class ChargeBattery : MonoBehaviour, IInitializableSpecialItem
{
    /// <summary>
    /// Stays zero unless set in the inspector or by Init, in which case Recharge receives zero each
    /// frame.
    /// </summary>
    [SerializeField]
    private float amountPerSecond;


    private FlashLight flashlight;
    
    private FlashLight Flashlight
    {
        get
        {
            // The search repeats every frame until a flashlight exists, and the one found is then
            // cached.
            if (flashlight == null)
            {
                flashlight = FindObjectOfType<FlashLight>();
            }

            return flashlight;
        }
    }
        

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;

        if (specialItem != null)
        {
            var feature = specialItem.Infos.features.Find(x => x.featureName == "battery");

            if (feature != null)
            {
                amountPerSecond = feature.featureValue;
            }
        }
    }

    private void Update()
    {
        var flashlight = Flashlight;

        if (flashlight == null)
        {
            return;
        }

        if (flashlight.State == FlashLight.STATE.Blink)
        {
            return;
        }

        flashlight.Recharge(amountPerSecond * TimeCounter.Instance.DeltaTime);
    }
}
