/*
 * Samples a closed path through control-point transforms that other code assigns, using the same
 * span-and-sample scheme as Waypoints. Start resets state and picks the interpolation delegate.
 * Update then waits until control points exist, bakes points and segments once, marks the path
 * accessible and raises _evtOnAccessible. Nearest-point and look-at queries read the segments
 * baked at that moment, while length, arc-length lookup and relative position resample the spans
 * on each call.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WaypointsFromAnimData
{
	public enum InterpolationFct { Linear, CatmullRom, Slerp };
    [SerializeField]
    public InterpolationFct _WayInterpolation = InterpolationFct.Linear;

	[HideInInspector]
	public Transform[] _controlPoints;
    [HideInInspector]
    public int _sampleCount = 10;
    [SerializeField]
    public bool _drawPath = true;
}

public class WaypointsFromAnim : MonoBehaviour
{
	public WaypointsFromAnimData _data;

	List<Vector3> _bakePoints; 
	delegate Vector3 InterpFct(float t, Vector3[] points);
	InterpFct GetPoint;
	
	List<Segment> _segmentList;


    private bool _isAccessible;
    /// <summary>
    /// Selects whether GetLookAtPoint returns the nearest segment's end (true) or its start
    /// (false).
    /// </summary>
    public bool sameMeaningAnim = true;
    public event BaseEvent _evtOnAccessible;

    public void Start()
	{
        // Reset here so that Update bakes once control points are present.
        _isAccessible = false;
		_bakePoints = new List<Vector3>();
		_segmentList = new List<Segment> ();
		SetInterpolationFct ();
	}

	void Update()
	{
        // Bakes only once. Later changes to _controlPoints are not rebaked, so segment queries
        // keep using the first set.
        if (_data._controlPoints != null && _data._controlPoints.Length > 0 && _isAccessible == false)
        {
            BakePoints();
            BakeSegmentList();

            _isAccessible = true;

            // Fires at most once after each Start, right after baking, and only if a handler is
            // attached.
            if(_evtOnAccessible != null)
                _evtOnAccessible();
        }
	}

    public bool Accessible()
    {
        return _isAccessible;
    }
        
	public float GetWayLength()
	{
		float wayLength = 0f;
		Vector3 p0;
		Vector3 p;
		Vector3[] points = new Vector3[4];

		// Same chord-sum length as in Waypoints: each control point's span to the next, closed by
		// wrap-around indices, summed over _sampleCount chords.
		int nodeCount = _data._controlPoints.Length; 
		for (int i = 0; i < nodeCount; ++i)
		{
			int idx0 = (i-1 < 0)? nodeCount-1 : i-1;
			int idx1 = i;
			int idx2 = (i+1)%nodeCount;
			int idx3 = (i+2)%nodeCount;

			points[0] = _data._controlPoints[idx0].position;
			points[1] = _data._controlPoints[idx1].position;
			points[2] = _data._controlPoints[idx2].position;
			points[3] = _data._controlPoints[idx3].position;

			// Get Control Point
			p0 = points[1];

			// Save Last Time Value
			float t = 0f;

			// Get t Step
			float step = 1f/_data._sampleCount;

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
		// E.g. a total of 80 with t = 0.5 walks to 40, then backs off by the overshoot on the
		// chord that crosses it.
		float waypathLength = wayLength * t;

		float wayLengthCounter = 0f;
		
		Vector3 p0;
		Vector3 p;
		Vector3[] points = new Vector3[4];
		
		int nodeCount = _data._controlPoints.Length; 
		
		for (int i = 0; i < nodeCount; ++i)
		{
			int idx0 = (i-1 < 0)? nodeCount-1 : i-1;
			int idx1 = i;
			int idx2 = (i+1)%nodeCount;
			int idx3 = (i+2)%nodeCount;
			
			points[0] = _data._controlPoints[idx0].position;
			points[1] = _data._controlPoints[idx1].position;
			points[2] = _data._controlPoints[idx2].position;
			points[3] = _data._controlPoints[idx3].position;
			
			// Get Control Point
			p0 = points[1];
			
			// Save Last Time Value
			float t0 = 0f;
			
			// Get t Step
			float step = 1f/_data._sampleCount;
			
			for (int j = 0; j < _data._sampleCount; ++j)
			{
				// Increase t by Step
				t0 += step;
				
				// Get Position
				p = GetPoint(t0, points);

                wayLengthCounter += Vector3.Magnitude(p - p0);

                // Past the target: back from this point by the overshoot.
                if (wayLengthCounter >= waypathLength)
                    return p - Vector3.Normalize(p - p0) * (wayLengthCounter - waypathLength);

				// Save Last Position
				p0 = p;
			}
		}

		// Reached when no chord is walked, e.g. with _sampleCount 0.
		return _data._controlPoints[0].position;
	}
	
	/// <summary>
	/// Returns how far along the path p lies as a fraction of the total chord length, or -1 when
	/// the path has zero length or p lies on no chord.
	/// </summary>
	public float GetRelativePosition(Vector3 p)
	{
		float wayLengthFull = GetWayLength();

		if (wayLengthFull == 0f)
		{
			Debug.Log ("wayLengthFull == 0f");
			return -1f;
		}

		float wayLengthCounter = 0f;
		
		Vector3 p0;
		Vector3 p1;
		Vector3[] points = new Vector3[4];
		
		int nodeCount = _data._controlPoints.Length; 
		
		for (int i = 0; i < nodeCount; ++i)
		{
			int idx0 = (i-1 < 0)? nodeCount-1 : i-1;
			int idx1 = i;
			int idx2 = (i+1)%nodeCount;
			int idx3 = (i+2)%nodeCount;
		
			points[0] = _data._controlPoints[idx0].position;
			points[1] = _data._controlPoints[idx1].position;
			points[2] = _data._controlPoints[idx2].position;
			points[3] = _data._controlPoints[idx3].position;
		
			// Get Control Point			
			p0 = points[1];

			// Save Last Time Value
			float t = 0f;
		
			// Get t Step
			float step = 1f/_data._sampleCount;
		
			// Chords are checked in path order and the first match wins. A p exactly on a sample
			// point normalizes to a zero vector and fails the dot test.
			for (int j = 0; j < _data._sampleCount; ++j)
			{
				// Increase t by Step
				t += step;
			
				// Get Position
				p1 = GetPoint(t, points);
			
				// p has to be on point p0 to p1, if not, it's in the way from 0 to 1
				if (Vector3.Dot (Vector3.Normalize(p - p0), Vector3.Normalize(p1 - p0)) > 0.99f &&
				    Vector3.Dot (Vector3.Normalize(p - p1), Vector3.Normalize(p0 - p1)) > 0.99f)
				{
					// Both dot products above 0.99 put p within about 8 degrees of the chord as
					// seen from each end, i.e. close to the segment between p0 and p1. Only the
					// partial chord up to p is added. E.g. a full length of 100, with 40 already
					// walked and p 3 units past p0, returns 0.43.
					wayLengthCounter += Vector3.Magnitude(p - p0);

					return wayLengthCounter/wayLengthFull;
				}

				// Measure MAGNITUDE
				wayLengthCounter += Vector3.Magnitude(p1 - p0);
			
				// Save Last Position
				p0 = p1;
			}
		}

		// No chord passed the angle test.
		return -1f;
	}

    public Vector3 GetLookAtPoint(Vector3 point)
    {
        // One hit object is reused, and only accepted projections overwrite it.
        PointSegmentProjection hit = new PointSegmentProjection();
        float distance = -1f;
        Vector3 res = Vector3.zero;

        foreach (Segment s in _segmentList)
        {
            if (s.GetNearestPoint(point, ref hit))
            {
                if (hit._distance < distance || distance == -1)
                {
                    distance = hit._distance;
                    if (sameMeaningAnim)
                        res = s._end;
                    else
                        res = s._start;
                }
            }
        }

        // Vector3.zero when no segment accepts the point, which includes any call before baking.
        return res;
    }

    public Vector3 GetNearestPoint(Vector3 point)
    {
        // No rebake happens here, so the input point is returned until Update has baked segments.
        Vector3 nearPoint = point;
        PointSegmentProjection hit = new PointSegmentProjection();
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
        Vector3[] bakePoints = new Vector3[_bakePoints.Count];
        // Copies the baked points; the last segment wraps from the final baked point back to the
        // first.
        _bakePoints.CopyTo(bakePoints);


        {
            Vector3 a, b;
            int pCount = bakePoints.Length;

            for (int p = 0; p < pCount; ++p)
            {
                a = bakePoints[p];

                if (p + 1 >= pCount)
                    b = bakePoints[0];
                else
                    b = bakePoints[p + 1];

                _segmentList.Add(new Segment(a, b));
            }
        }
    }

    public void SetInterpolationFct()
	{
		// Any other enum value falls back to Linear.
		switch(_data._WayInterpolation)
		{
		case WaypointsFromAnimData.InterpolationFct.Linear:
			GetPoint = new InterpFct(InterpLinear);
			break;
			
		case WaypointsFromAnimData.InterpolationFct.CatmullRom:
			GetPoint = new InterpFct(InterpCatmullRom);
			break;
			
		case WaypointsFromAnimData.InterpolationFct.Slerp:
			GetPoint = new InterpFct(InterpSlerp);
			break;
			
		default:
			GetPoint = new InterpFct(InterpLinear);
			break;
		}	
	}
	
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
		
		// Uniform Catmull-Rom: passes through p1 at t = 0 and p2 at t = 1.
		return 0.5f*((-p0 + 3*p1 - 3*p2 + p3)*(t*t*t) + (2*p0 - 5*p1  + 4*p2 - p3)*(t*t) + (-p0 + p2)*t + 2*p1);
	}
	
	Vector3 InterpSlerp(float t, Vector3[] points)
	{
		// Arcs around the world origin rather than running straight.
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
			int idx0 = (i-1 < 0)? nodeCount-1 : i-1;
			int idx1 = i;
			int idx2 = (i+1)%nodeCount;
			int idx3 = (i+2)%nodeCount;
			
			points[0] = _data._controlPoints[idx0].position;
			points[1] = _data._controlPoints[idx1].position;
			points[2] = _data._controlPoints[idx2].position;
			points[3] = _data._controlPoints[idx3].position;
			
			point = points[1];
			
			// The control point goes before its samples: nodeCount × (_sampleCount + 1) points in
			// total.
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
			int idx0 = (i-1 < 0)? nodeCount-1 : i-1;
			int idx1 = i;
			int idx2 = (i+1)%nodeCount;
			int idx3 = (i+2)%nodeCount;
			
			points[0] = _data._controlPoints[idx0].position;
			points[1] = _data._controlPoints[idx1].position;
			points[2] = _data._controlPoints[idx2].position;
			points[3] = _data._controlPoints[idx3].position;
			
			p0 = points[1];
			
			float t = 0;
			float step = 1f/_data._sampleCount;
			for (int i2 = 0; i2 < _data._sampleCount; ++i2)
			{
				t += step;
				p1 = GetPoint(t, points);
				// Visible for one frame only; must be called every frame.
				Debug.DrawLine(p0, p1, Color.cyan, 0);
				p0 = p1;
			}
		}     
	}
	
	public void DrawBakePoints()
	{
		Vector3 p0, p1;
		
		// Begins at the world origin, so the first line runs from there to the first baked point,
		// and the last point is not joined back to the first.
		p0 = Vector3.zero;
		foreach(Vector3 point in _bakePoints)
		{
			p1 = point;
			
			Debug.DrawLine(p0, p1, Color.cyan);
			
			p0 = p1;
		}
	}
	
	public void DebugPoint(Vector3 v, float length = 1f, float duration = 0f)
	{
		// Red, green and blue axis cross at v.
		Debug.DrawRay(v, Vector3.right * length, Color.red, duration);
		Debug.DrawRay(v, Vector3.up * length, Color.green, duration);
		Debug.DrawRay(v, Vector3.forward * length, Color.blue, duration);
	}
}
