namespace GalteVel
{
    /// <summary>
    /// A condition checked only after the other conditions of its transition hold. It is started
    /// when they begin to hold and told when they fail again.
    /// </summary>
    public interface ISecondaryCondition
    {
        void InitCondition();
        void OnFailed();
    }
}
