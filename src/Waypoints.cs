/*
 * Builds a closed path through a ring of control-point transforms, which come either from the
 * inspector or from a text resource loaded at Start. Each control point begins one span to the
 * next, and the previous and following points are passed along for the curve modes. A delegate
 * chosen from the interpolation setting samples every span in _sampleCount steps. Length,
 * arc-length lookup and debug drawing resample the spans on each call, while nearest-point queries
 * first bake the samples into a list of Segments. SetInterpolationFct must run before any
 * sampling, which Start does.
 */
using UnityEngine;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

[System.Serializable]
public class WaypointsData
{
	/// <summary>
	/// Read only by SetInterpolationFct, so a change at runtime takes effect only after that method
	/// is called again.
	/// </summary>
	public enum InterpolationFct { Linear, CatmullRom, Slerp };
	public InterpolationFct _WayInterpolation = InterpolationFct.Linear;

	public Transform[] _controlPoints;
    public string _filename = string.Empty;
    public bool _drawPath = false;
	/// <summary>
	/// Chords per span. At 0 every inner sampling loop runs zero times, so lengths come out as 0.
	/// </summary>
	public int _sampleCount = 10;
}

public class Waypoints : MonoBehaviour
{
	public WaypointsData _data;

	/// <summary>
	/// Filled only by BakePoints: for each control point, that point followed by its span's
	/// samples.
	/// </summary>
	List<Vector3> _bakePoints; 
	delegate Vector3 InterpFct(float t, Vector3[] points);
	/// <summary>
	/// Null until SetInterpolationFct runs, and every sampling method calls it.
	/// </summary>
	InterpFct GetPoint;

    List<Segment> _segmentList;
    


    void Start()
	{
		_bakePoints = new List<Vector3>();
        _segmentList = new List<Segment>();
        SetInterpolationFct ();
		// Runs after the delegate is set. An empty _filename keeps the control points assigned in
		// the inspector.
		GetPathInFile ();

	}
	void Update()
	{
	}

    public float GetWayLength()
    {
        
        float wayLength = 0f;
        Vector3 p0;
        Vector3 p;
        Vector3[] points = new Vector3[4];
        int nodeCount = _data._controlPoints.Length;
       

        for (int i = 0; i < nodeCount; ++i)
        {
            // The wrap-around neighbours close the loop. With 4 nodes and i = 3 the indices are 2,
            // 3, 0, 1, so the last span joins point 3 back to point 0.
            int idx0 = (i - 1 < 0) ? nodeCount - 1 : i - 1;
            int idx1 = i;
            int idx2 = (i + 1) % nodeCount;
            int idx3 = (i + 2) % nodeCount;

            points[0] = _data._controlPoints[idx0].position;
            points[1] = _data._controlPoints[idx1].position;
            points[2] = _data._controlPoints[idx2].position;
            points[3] = _data._controlPoints[idx3].position;

            // Get Control Point
            p0 = points[1];

            // Save Last Time Value
            float t = 0f;

            // Get t Step
            float step = 1f / _data._sampleCount;

            // t takes the values step, 2·step, … up to about 1. The start of the span (t = 0) is
            // p0 itself, so it is not sampled again. The chord sum comes out shorter than a curved
            // span and approaches it as more samples are taken.
            for (int j = 0; j < _data._sampleCount; ++j)
            {
                // Increase t by Step
                t += step;

                // Get Position
                p = GetPoint(t, points);

                // Measure MAGNITUDE
                wayLength += Vector3.Magnitude(p - p0);

                // Save Last Position
                p0 = p;
            }
        }

        return wayLength;
    }

    public Vector3 getPointAt(float t)
    {
        // Clamp Path Interpolation Time
        t = Mathf.Clamp(t, 0f, 1f);

        // WayLength
        float wayLength = GetWayLength();
        // Target distance along the path, e.g. a total of 120 with t = 0.25 gives 30.
        float waypathLength = wayLength * t;

        float wayLengthCounter = 0f;

        Vector3 p0;
        Vector3 p;
        Vector3[] points = new Vector3[4];

        int nodeCount = _data._controlPoints.Length;

        for (int i = 0; i < nodeCount; ++i)
        {
            int idx0 = (i - 1 < 0) ? nodeCount - 1 : i - 1;
            int idx1 = i;
            int idx2 = (i + 1) % nodeCount;
            int idx3 = (i + 2) % nodeCount;

            points[0] = _data._controlPoints[idx0].position;
            points[1] = _data._controlPoints[idx1].position;
            points[2] = _data._controlPoints[idx2].position;
            points[3] = _data._controlPoints[idx3].position;

            // Get Control Point
            p0 = points[1];

            // Save Last Time Value
            float t0 = 0f;

            // Get t Step
            float step = 1f / _data._sampleCount;

            // Walks the same chords as GetWayLength. On the chord that reaches the target, it
            // backs off toward p0 by the overshoot. E.g. the counter goes from 28 to 33 against a
            // target of 30, so the result lies 3 units back from p. For t = 0 the first chord
            // overshoots by its full length, which yields the first control point.
            for (int j = 0; j < _data._sampleCount; ++j)
            {
                // Increase t by Step
                t0 += step;

                // Get Position
                p = GetPoint(t0, points);

                // Measure MAGNITUDE
                wayLengthCounter += Vector3.Magnitude(p - p0);

                // if wayLengthCounter exceed worldPosition , then we know the interpolated point is this point less the overshoot:
                if (wayLengthCounter >= waypathLength)
                    return p - Vector3.Normalize(p - p0) * (wayLengthCounter - waypathLength);

                // Save Last Position
                p0 = p;
            }

        }

        // Reached when no chord is walked, e.g. with _sampleCount 0.
        return _data._controlPoints[0].position;
    }

    public Vector3 GetNearestPoint(Vector3 point)
    {
        Vector3 nearPoint = point;
        // Rebakes points and segments on every call, so results follow moved control points. Each
        // query rebuilds nodeCount × (_sampleCount + 1) segments.
        BakePoints();
        BakeSegmentList();

        PointSegmentProjection hit = new PointSegmentProjection();
        // -1 means no projection has been accepted yet. If no segment accepts the point, the input
        // point is returned unchanged.
        float distance = -1f;

        foreach (Segment s in _segmentList)
        {
            if (s.GetNearestPoint(point, ref hit))
            {
                if (hit._distance < distance || distance == -1)
                {
                    distance = hit._distance;
                    nearPoint = hit._point;
                }
            }
        }

        return nearPoint;
    }

    void BakeSegmentList()
    {
        _segmentList.Clear();
        // Works from a copy of the baked points. The final segment joins the last baked point back
        // to the first. A span's last sample lies at or near the next control point, so
        // neighbouring baked points can coincide and form near-zero segments.
        Vector3[] bakePoints = new Vector3[_bakePoints.Count];
        _bakePoints.CopyTo(bakePoints);

       
        {
            Vector3 a, b;
            int pCount = bakePoints.Length;

            for (int p = 0; p < pCount; ++p)
            {
                a = bakePoints[p];

                if(p+1 >= pCount)
                    b = bakePoints[0];
                else
                    b = bakePoints[p + 1];

                _segmentList.Add(new Segment(a, b));
            }
        }
    }

	/// <summary>
	/// Each line must look like "label:x|y|z|qx|qy|qz|qw", with '.' decimals. A line with no ':'
	/// throws on [1]; trailing newlines are dropped first.
	/// </summary>
	public void GetPathInFile()
	{

		
        // With no name set, nothing is loaded and the current control points stay.
        if (_data._filename != string.Empty )
        {
            Object asset = Resources.Load (_data._filename);
            // The loaded asset's string form is parsed as the path text. A missing resource gives
            // null and leads to the error branch.
            string str = asset != null ? asset.ToString () : null;
			if (str != null) 
			{
				string[] lines = str.TrimEnd ().Split ('\n');
				// Each line becomes one new transform, and the whole array replaces
				// _controlPoints. Every call creates a fresh set of GameObjects named after this
				// object plus the line index.
				Transform[] tr = new Transform[lines.Length];
				for (int i = 0; i < lines.Length; i++) 
				{
					string[] splitTextFull = lines [i].Split (':');
					string[] splitText = splitTextFull[1].Split ('|');
					Vector3 pos;
					Quaternion rot;

					pos = new Vector3 (float.Parse(splitText[0], CultureInfo.InvariantCulture), float.Parse(splitText[1], CultureInfo.InvariantCulture), float.Parse(splitText[2], CultureInfo.InvariantCulture));
					// The four components are used as read, without normalizing.
					rot = new Quaternion (float.Parse(splitText[3], CultureInfo.InvariantCulture), float.Parse(splitText[4], CultureInfo.InvariantCulture), float.Parse(splitText[5], CultureInfo.InvariantCulture), float.Parse(splitText[6], CultureInfo.InvariantCulture));
					// A bare object: a copy of this one would carry this script, whose Start loads the path again.
					Transform temp = new GameObject (name + "_" + i).transform;
					temp.position = pos;
					temp.rotation = rot;
                    Debug.Log(temp.position);
					tr [i] = temp;
				}
			   _data._controlPoints = tr;
			} 
			else
			{
				Debug.LogError ("File name Error");
			}


        }
    }

    public void SetInterpolationFct()
	{
		// Any other enum value falls back to Linear.
		switch(_data._WayInterpolation)
		{
		case WaypointsData.InterpolationFct.Linear:
			GetPoint = new InterpFct(InterpLinear);
			break;

		case WaypointsData.InterpolationFct.CatmullRom:
			GetPoint = new InterpFct(InterpCatmullRom);
			break;

		case WaypointsData.InterpolationFct.Slerp:
			GetPoint = new InterpFct(InterpSlerp);
			break;

		default:
			GetPoint = new InterpFct(InterpLinear);
			break;
		}	
	}

	/// <summary>
	/// A straight line from points[1] to points[2]; points[0] and points[3] are ignored.
	/// </summary>
	Vector3 InterpLinear(float t, Vector3[] points)
	{
		Vector3 p;
        p = points[2] - points[1];
        p = points[1] + p * t;
		return p;
	}

    Vector3 InterpCatmullRom(float t, Vector3[] points)
    {
        Vector3 p0 = points[0];
        Vector3 p1 = points[1];
        Vector3 p2 = points[2];
        Vector3 p3 = points[3];

        // Uniform Catmull-Rom: passes through p1 at t = 0 and p2 at t = 1, with its shape bent by
        // the outer neighbours p0 and p3.
        return 0.5f * ((-p0 + 3 * p1 - 3 * p2 + p3) * (t * t * t) + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (-p0 + p2) * t + 2 * p1);
    }

	Vector3 InterpSlerp(float t, Vector3[] points)
	{
		// The two positions are treated as vectors from the world origin, so the span arcs around
		// the origin instead of running straight.
		return Vector3.Slerp(points[1], points[2], t);
	}

	void BakePoints()
	{
		_bakePoints.Clear();

		Vector3 point;
		Vector3[] points = new Vector3[4];
		int nodeCount = _data._controlPoints.Length; 

        for (int i = 0; i < nodeCount; ++i)
        {
            int idx0 = (i - 1 < 0) ? nodeCount - 1 : i - 1;
            int idx1 = i;
            int idx2 = (i + 1)%nodeCount;
            int idx3 = (i + 2)%nodeCount;

			points[0] = _data._controlPoints[idx0].position;
			points[1] = _data._controlPoints[idx1].position;
			points[2] = _data._controlPoints[idx2].position;
			points[3] = _data._controlPoints[idx3].position;

            // Each control point is stored before its samples, so the list ends up with nodeCount
            // × (_sampleCount + 1) points.
            point = points[1];

			_bakePoints.Add(point);

			float t = 0;
			float step = 1f/_data._sampleCount;

			for (int i2 = 0; i2 < _data._sampleCount; ++i2)
			{
				t += step;
				
                point = GetPoint(t, points);

				_bakePoints.Add(point);
			}
        }
	}

	public void DrawWay()
	{

        Vector3 p0, p1;
        Vector3[] points = new Vector3[4];
        int nodeCount = _data._controlPoints.Length;

        for (int i = 0; i < nodeCount; ++i)
        {
            int idx0 = (i - 1 < 0) ? nodeCount - 1 : i - 1;
            int idx1 = i;
            int idx2 = (i+1)%nodeCount;
            int idx3 = (i+2)%nodeCount;

            points[0] = _data._controlPoints[idx0].position;
            points[1] = _data._controlPoints[idx1].position;
            points[2] = _data._controlPoints[idx2].position;
            points[3] = _data._controlPoints[idx3].position;

            p0 = points[1];

			float t = 0;
			float step = 1f / _data._sampleCount;
			for (int i2 = 0; i2 < _data._sampleCount; ++i2)
            {
                t += step;
                p1 = GetPoint(t, points);
                // Duration 0 shows the line for a single frame, so this must be called every frame
                // to stay visible.
                Debug.DrawLine(p0, p1, Color.cyan, 0);
                p0 = p1;
            }
		}     
	}

	/// <summary>
	/// Draws a line between each two baked points in turn.
	/// </summary>
	public void DrawBakePoints()
	{
        Vector3 p0, p1;

        // Starting at the first baked point makes the first line zero length, and the last point
        // is not joined back to the first. The list stays empty until GetNearestPoint has baked
        // it.
        p0 = _bakePoints.Count > 0 ? _bakePoints[0] : Vector3.zero;
		foreach(Vector3 point in _bakePoints)
		{
			p1 = point;

			Debug.DrawLine(p0, p1, Color.cyan);

			p0 = p1;
		}
	}

	/// <summary>
	/// Draws a red, green and blue axis cross of the given length at v.
	/// </summary>
	public void DebugPoint(Vector3 v, float length = 1f, float duration = 0f)
	{
		Debug.DrawRay(v, Vector3.right * length, Color.red, duration);
		Debug.DrawRay(v, Vector3.up * length, Color.green, duration);
		Debug.DrawRay(v, Vector3.forward * length, Color.blue, duration);
	}
}
