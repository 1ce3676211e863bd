// Stand-in for UnityEngine.CanvasRenderer (Unity's engine is not here): the renderer of a UI graphic; it keeps
// the alpha set, and nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
        }
    }
}
