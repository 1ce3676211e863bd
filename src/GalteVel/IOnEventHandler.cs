namespace GalteVel
{
    /// <summary>
    /// Receives the named events sent to its machine.
    /// </summary>
    public interface IOnEventHandler
    {
        void OnEvent(string eventName, object eventData = null);
    }
}
