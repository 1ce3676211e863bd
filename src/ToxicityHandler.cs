/// <summary>
/// The poison in the player's body; it wears off slowly or with an antidote.
/// </summary>
public class ToxicityHandler : PlayerStatusHandler
{
    protected override DamageInfo.DamageType DamageType => DamageInfo.DamageType.Toxicity;

    protected override string SaveKey => "toxicityLevel";

    public void AddToxicity(float amount)
    {
        Add(amount);
    }

    public void Detoxicate(float amount)
    {
        Add(-amount);
    }
}
