/// <summary>
/// Marks an object that locks input through EventManager.LockInput while it needs the screen.
/// </summary>
public interface IInputLocker
{
}
