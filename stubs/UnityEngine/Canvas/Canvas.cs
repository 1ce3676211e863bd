// Stand-in for UnityEngine.Canvas (Unity's engine is not here): the root of a UI; it is switched on and
// off and draws nothing.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }
}
