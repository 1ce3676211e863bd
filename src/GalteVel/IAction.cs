namespace GalteVel
{
    /// <summary>
    /// Marks a machine part that takes part in running a node: actions, action holders, exits and
    /// the layers that answer events.
    /// </summary>
    public interface IAction
    {
    }
}
