/*
 * Changes the player's thirst or hunger level every frame. Init picks the feature name by type,
 * "water" for thirst and "food" for hunger, and Update sends the time-scaled rate to the matching
 * level.
 */
using UnityEngine;

public class ChangeThirstAndHungerFeature : MonoBehaviour, IInitializableSpecialItem
{
    public enum Type
    {
        Thirst,
        Hunger,
    }

    public enum Effect
    {
        Add, Remove
    }

    [SerializeField]
    private float amountPerSecond = 1f;
    [SerializeField]
    private Effect effectType = Effect.Add;
    [SerializeField]
    private Type type = Type.Thirst;

    public float AmountPerSecond => amountPerSecond;

    private void Update()
    {
        // This time-scaled value is what Burn and Eat below receive.
        float value = amountPerSecond * TimeCounter.Instance.DeltaTime;

        // Stays null if the handler has no level for the chosen type, and the frame is then
        // skipped.
        HungryHandler.Hungry level = null;

        switch (type)
        {
            case Type.Thirst:
                level = Singleton<Player>.Instance.HungryHandler.ThirstyLevel;
                break;
            case Type.Hunger:
                level = Singleton<Player>.Instance.HungryHandler.HungryLevel;
                break;
        }

        if (level == null)
        {
            return;
        }

        switch (effectType)
        {
            // Add maps to Burn and Remove maps to Eat on the chosen level.
            case Effect.Add:
                level.Burn(value);
                break;
            case Effect.Remove:
                level.Eat(value);
                break;
        }
    }

    public void Init(SpecialItemHolder holder)
    {
        SpecialItem specialItem = holder.ItemTemplate.Item as SpecialItem;

        if (specialItem != null)
        {
            // The feature name follows the serialized type, so type must be set before Init runs
            // for the right feature to be read.
            string featureToFind = type == Type.Thirst ? "water" : "food";
            SpecialItemFeature feature = specialItem.Infos.features.Find(x => x.featureName == featureToFind);

            if (feature != null)
            {
                amountPerSecond = feature.featureValue;
            }
        }
    }
}
