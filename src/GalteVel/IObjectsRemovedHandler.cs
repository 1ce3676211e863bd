namespace GalteVel
{
    /// <summary>
    /// Told after the machine has destroyed parts, so it can drop its links to them.
    /// </summary>
    public interface IObjectsRemovedHandler
    {
        void OnObjectsCollected();
    }
}
