namespace GalteVel
{
    /// <summary>
    /// Updated on every update of its node while the node is current.
    /// </summary>
    public interface IOnUpdateHandler
    {
        void Update();
    }
}
