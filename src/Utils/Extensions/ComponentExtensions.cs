namespace Utils.Extensions
{
    /// <summary>
    /// The project's extension methods for components. Firearm imports them; the list overload of
    /// GetComponentsInChildren it calls is Unity's own, so none is needed here yet.
    /// </summary>
    public static class ComponentExtensions
    {
    }
}
