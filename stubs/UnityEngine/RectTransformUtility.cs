// Stand-in for Unity's UnityEngine.RectTransformUtility: screen pixels are world units, so cameras are ignored.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        static readonly Vector3[] _corners = new Vector3[4];

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores cam and always returns true; Unity projects the point through the camera
            // onto the rectangle's plane and returns false when it cannot reach that plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            return WorldRect(rect).Contains(screenPoint);
        }

        // The axis-aligned world (= screen) rectangle a RectTransform covers.
        internal static Rect WorldRect(RectTransform rect)
        {
            rect.GetWorldCorners(_corners);
            float xMin = _corners[0].x, xMax = xMin, yMin = _corners[0].y, yMax = yMin;
            for (int i = 1; i < 4; i++)
            {
                xMin = Mathf.Min(xMin, _corners[i].x);
                xMax = Mathf.Max(xMax, _corners[i].x);
                yMin = Mathf.Min(yMin, _corners[i].y);
                yMax = Mathf.Max(yMax, _corners[i].y);
            }
            return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        }
    }
}
