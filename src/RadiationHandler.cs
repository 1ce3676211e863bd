/// <summary>
/// The radiation dose the player has taken; antirad drugs and items take it away.
/// </summary>
public class RadiationHandler : PlayerStatusHandler
{
    protected override DamageInfo.DamageType DamageType => DamageInfo.DamageType.Radiation;

    protected override string SaveKey => "radiationLevel";

    public bool IsSafeDose => IsSafe;

    public void Irradiate(float dose)
    {
        Add(dose);
    }

    public void Deradiate(float dose)
    {
        Add(-dose);
    }
}
