using UnityEngine;

public static class Utils
{
    /// <summary>
    /// The point at t (0 to 1) on the quadratic Bezier curve from p0 to p2 pulled towards p1.
    /// </summary>
    public static Vector3 GetBezier2Point(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        float u = 1f - t;
        return p0 * (u * u) + p1 * (2f * u * t) + p2 * (t * t);
    }
}
