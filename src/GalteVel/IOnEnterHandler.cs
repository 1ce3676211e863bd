namespace GalteVel
{
    /// <summary>
    /// Told when its node is entered; the transition is null for a default node.
    /// </summary>
    public interface IOnEnterHandler
    {
        void OnEnter(Transition transition);
    }
}
