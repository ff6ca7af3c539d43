// Stand-in for the DebugExtension drawing helpers: scene-view drawing is a renderer's work, so they
// draw nothing.
using UnityEngine;

public static class DebugExtension
{
    public static void DebugWireSphere(Vector3 position, Color color, float radius, float duration = 0) { }
    public static void DebugArrow(Vector3 position, Vector3 direction, float duration) { }
    public static void DebugPoint(Vector3 position, float scale, float duration) { }
    public static void DebugBounds(Bounds bounds, Color color, float duration) { }
}
