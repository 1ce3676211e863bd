namespace GalteVel
{
    /// <summary>
    /// A part that holds actions and says which action types it takes.
    /// </summary>
    public interface IActionHolder
    {
        bool CanBeAdded(System.Type type);
    }
}
