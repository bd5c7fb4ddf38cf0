// Stand-in for the Unity engine: RectTransformUtility, conversions between screen points and UI rectangles.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Converts a point in screen pixels into rect's local space (0 at its pivot). With a camera,
        /// taken as orthographic, the point is first placed in the world where that camera sees it;
        /// without one, the canvas is over the screen and a world unit is a pixel. Always true: the
        /// rectangle's plane is always hit.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            if (cam != null)
            {
                float halfHeight = cam.orthographicSize;
                float halfWidth = halfHeight * Screen.width / Screen.height;
                Vector3 center = cam.transform.position;
                world.x = center.x + (screenPoint.x / Screen.width * 2f - 1f) * halfWidth;
                world.y = center.y + (screenPoint.y / Screen.height * 2f - 1f) * halfHeight;
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
