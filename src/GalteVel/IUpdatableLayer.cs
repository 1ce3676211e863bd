namespace GalteVel
{
    /// <summary>
    /// A layer that its group updates on every update of the machine.
    /// </summary>
    public interface IUpdatableLayer
    {
        void UpdateLayer();
    }
}
