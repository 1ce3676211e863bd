namespace GalteVel
{
    /// <summary>
    /// A transition that may be taken only while its conditions hold.
    /// </summary>
    public interface IConditionalTransition
    {
        bool IsSatisfied { get; }
    }
}
