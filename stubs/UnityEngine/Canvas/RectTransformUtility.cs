// Stand-in for UnityEngine.RectTransformUtility (Unity's engine is not here): screen points against
// rectangles with plain maths. Without a camera the screen is the world's XY plane (an overlay canvas);
// with one the point's ray from that camera is met with the rectangle's plane.
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        private RectTransformUtility()
        {
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint) && rect.rect.Contains(localPoint);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint))
                return false;
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }

        private static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam != null
                ? cam.ScreenPointToRay(screenPoint)
                : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Vector3 normal = rect.rotation * Vector3.back;
            float denominator = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denominator) < 1e-6f)
                return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / denominator;
            if (distance < 0f)
                return false;
            worldPoint = ray.origin + ray.direction * distance;
            return true;
        }
    }
}
