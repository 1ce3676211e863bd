/// <summary>
/// Command words for the cheat console. CheatManager compares the first token of an entered line
/// against some of them using case-sensitive equality, and builds others into lines it enters
/// itself.
/// </summary>
public static class Cheats
{
    public static readonly string HealthCheat = "add.health.cheat.thesun";
    public static readonly string DamageCheat = "add.damage.cheat.thesun";
    public static readonly string EnergyCheat = "add.energy.cheat.thesun";
    public static readonly string MoneyCheat = "add.money.cheat.thesun";
    public static readonly string RunSpeedCheat = "add.run.speed.cheat.thesun";
    /// <summary>
    /// Expects a second token, exactly "on" or "off".
    /// </summary>
    public static readonly string GodmodeCheat = "add.godmode.cheat.thesun";
    public static readonly string JumpCheat = "add.jump.cheat.thesun";
    public static readonly string FPSCheat = "add.fps.cheat.thesun";
    public static readonly string OpenLocksCheat = "open.locks.cheat.thesun";
    public static readonly string UseTransitionCheat = "use.transition.cheat.thesun";
    public static readonly string OpenAllLocations = "open.locations.cheat.thesun";
}
