/// <summary>
/// The top canvas that dragged icons are moved under, so they draw above every window.
/// </summary>
public class DragCanvas : Singleton<DragCanvas>
{
}
