namespace GalteVel
{
    /// <summary>
    /// An action that keeps its node entered until it reports ready.
    /// </summary>
    public interface IContinuousAction
    {
        bool IsReady { get; }
    }
}
