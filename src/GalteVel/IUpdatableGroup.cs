namespace GalteVel
{
    /// <summary>
    /// A group that updates its layers on every update of the machine.
    /// </summary>
    public interface IUpdatableGroup
    {
        void UpdateGroup();
    }
}
