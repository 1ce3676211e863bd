/// <summary>
/// Marks the interfaces through which an animal's behaviours are told of events (a loud sound,
/// damage).
/// </summary>
public interface IAnimalBehaviourEvent
{
}
