namespace GalteVel
{
    /// <summary>
    /// An object that runs a state machine made from a blueprint.
    /// </summary>
    public interface IStateMachineOwner
    {
        StateMachine StateMachine { get; }
    }
}
