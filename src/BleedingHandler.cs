/// <summary>
/// How much the player bleeds; wounds close by themselves at RemoveBleedingSpeed a second.
/// </summary>
public class BleedingHandler : PlayerStatusHandler
{
    protected override DamageInfo.DamageType DamageType => DamageInfo.DamageType.Bleeding;

    protected override string SaveKey => "bleedingLevel";

    public float RemoveBleedingSpeed => reduceSpeed;

    public void AddBleeding(float amount)
    {
        Add(amount);
    }

    public void RemoveBleeding(float amount)
    {
        Add(-amount);
    }
}
