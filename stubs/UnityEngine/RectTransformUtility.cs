// Stands in for part of the Unity engine: RectTransformUtility for an overlay canvas.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>On an overlay canvas the world point is the screen point (z 0); always true.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, 0f);
            return true;
        }
    }
}
