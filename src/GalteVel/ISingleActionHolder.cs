namespace GalteVel
{
    /// <summary>
    /// A part that holds one action at most.
    /// </summary>
    public interface ISingleActionHolder
    {
        IAction Action { get; }
    }
}
