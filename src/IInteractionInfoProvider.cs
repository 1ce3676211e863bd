/// <summary>
/// Marks a component that tells listeners on its GameObject about interactions with the player;
/// see IInteractionStartInfoProvider and IInteractionStopInfoProvider.
/// </summary>
public interface IInteractionInfoProvider
{
}
