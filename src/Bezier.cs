using UnityEngine;

/// <summary>
/// A cubic Bezier curve through p0..p3; GetPoint(t) for t in 0..1.
/// </summary>
public class Bezier
{
    Vector3 p0, p1, p2, p3;

    public Bezier()
    {
    }

    public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        SetBezier(v0, v1, v2, v3);
    }

    public void SetBezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        p0 = v0;
        p1 = v1;
        p2 = v2;
        p3 = v3;
    }

    public Vector3 GetPoint(float t)
    {
        float u = 1f - t;
        return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
    }
}
