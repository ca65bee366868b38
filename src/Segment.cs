/*
 * Models one straight piece of a path and projects points onto it, filling a shared
 * PointSegmentProjection with the foot point and its distance; the Waypoints components use lists
 * of these to find the nearest spot on a baked path.
 */
using UnityEngine;

public class PointSegmentProjection
{
    public float _distance;
    public Vector3 _point;
}

public class Segment
{
    public Vector3 _start;
    public Vector3 _end;
    /// <summary>
    /// Computed once in the constructor; changing _start or _end afterwards does not update it.
    /// </summary>
    public float _magnitude;

    public Segment(Vector3 start, Vector3 end)
    {
        _start = start;
        _end = end;
        _magnitude = Vector3.Magnitude(_end - _start);
    }

    public bool GetNearestPoint(Vector3 point, ref PointSegmentProjection hit)
    {
        Vector3 dir = Vector3.Normalize(_end - _start);
        float proj = Vector3.Dot(dir, (point - _start));
        // lets get the normal vector on the line/segment
        Vector3 dotPoint = _start + (dir * proj);

        // Only projections that land between the two ends are accepted. E.g. start (0,0,0), end
        // (10,0,0), point (4,3,0): proj 4, foot (4,0,0), distance 3. Point (12,1,0) gives proj 12,
        // so the method returns false and leaves hit untouched.
        if (proj >= 0 && proj <= _magnitude)
        {
            hit._distance = Vector3.Magnitude(dotPoint - point);
            hit._point = dotPoint;
            return true;
        }

        return false;
    }

    public void Draw()
    {
        UnityEngine.Debug.DrawLine(_start, _end, UnityEngine.Color.cyan);
    }

    public void Draw(Color color)
    {
        Debug.DrawLine(_start, _end, color);
    }

    public void Draw(Color color, float duration)
    {
        Debug.DrawLine(_start, _end, color, duration);
    }

    public void DebugPoint(Vector3 v, float duration = 0f)
    {
        Debug.DrawRay(v, Vector3.right * 50, Color.red, duration);
        Debug.DrawRay(v, Vector3.up * 50, Color.green, duration);
        Debug.DrawRay(v, Vector3.forward * 50, Color.blue, duration);
    }
}
