namespace Performance
{
    /// <summary>
    /// A component that lowers or raises its work by the rating BehaviourLevelChecker gives for
    /// the player's distance (higher means farther away).
    /// </summary>
    public interface IBehaviourLevelChangeListener
    {
        void UpdateBehaviour(float rating);
    }
}
