/*
 * Raises or lowers the player's toxicity each frame by a per-second rate, scaled by the frame
 * delta. The rate comes from the item's "chemical" feature when present.
 */
using UnityEngine;

public class ChangeToxisityLevelFeature : MonoBehaviour, IInitializableSpecialItem
{
    public enum Type
    {
        Add,
        Remove
    }

    [SerializeField]
    private float amountPerSecond = 1f;
    [SerializeField]
    private Type type = Type.Add;

    public float AmountPerSecond
    {
        get { return amountPerSecond; }
    }

    void Update()
    {
        // For example, rate 2 and delta 0.02 give 0.04 this frame. Add mode adds it, and Remove
        // mode takes it away through Detoxicate.
        float amount = this.amountPerSecond * TimeCounter.Instance.DeltaTime;
        var handler = Singleton<Player>.Instance.ToxicityHandler;

        switch (type)
        {
            case Type.Add:
                handler.AddToxicity(amount);
                break;
            case Type.Remove:
                handler.Detoxicate(amount);
                break;
        }
    }

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;

        if (specialItem != null)
        {
            var feature = specialItem.Infos.features.Find(x => x.featureName == "chemical");

            if (feature != null)
            {
                amountPerSecond = feature.featureValue;
            }
        }
    }
}
