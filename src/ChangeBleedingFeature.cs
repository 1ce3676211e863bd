/*
 * Changes the player's bleeding every frame by a rate from the item's "bleeding" feature, through
 * a BleedingHandler that is found lazily. Add mode raises the bleeding and Remove mode lowers it.
 */
using UnityEngine;

public class ChangeBleedingFeature : MonoBehaviour, IInitializableSpecialItem
{
    public enum ChangeType
    {
        Add, Remove
    }

    [SerializeField] private float amountPerSecond = 1f;
    [SerializeField] private ChangeType changeType;

    /// <summary>
    /// Shared by all instances, this scales the per-second rate, so a rate of 1 becomes 0.05 per
    /// second.
    /// </summary>
    private static float scaler = 0.05f;
    private BleedingHandler bleedingHandler;

    public float AmountPerSecond => amountPerSecond;

    private BleedingHandler BleedingHandler
    {
        get
        {
            if (bleedingHandler == null)
            {
                bleedingHandler = FindObjectOfType<BleedingHandler>();
            }

            return bleedingHandler;
        }
    }

    void Update()
    {
        switch (changeType)
        {
            case ChangeType.Add:
                // Add mode also adds the handler's RemoveBleedingSpeed to the scaled rate before
                // multiplying by the real-time delta. For example, rate 1 with speed 0.1 gives
                // 0.15 per second.
                this.BleedingHandler.AddBleeding((amountPerSecond * scaler +
                                            this.BleedingHandler.RemoveBleedingSpeed) * TimeCounter.Instance.RealTimeDeltaTime);
                break;
            case ChangeType.Remove:
                this.BleedingHandler.RemoveBleeding(amountPerSecond * TimeCounter.Instance.RealTimeDeltaTime * scaler);
                break;
        }
    }

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;

        if (specialItem != null)
        {
            var feature = specialItem.Infos.features.Find(x => x.featureName == "bleeding");

            if (feature != null)
            {
                amountPerSecond = feature.featureValue;
            }
        }
    }
}
