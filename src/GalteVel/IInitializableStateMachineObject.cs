namespace GalteVel
{
    /// <summary>
    /// A part that sets itself up once it is created in a machine and has its owner.
    /// </summary>
    public interface IInitializableStateMachineObject
    {
        void Initialize();
    }
}
