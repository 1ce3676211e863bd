namespace GalteVel
{
    /// <summary>
    /// Told when its node is left, with the transition taken.
    /// </summary>
    public interface IOnExitHandler
    {
        void OnExit(Transition transition);
    }
}
