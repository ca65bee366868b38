/*
 * Parents a render-to-texture object to the main camera. While _isNeeded is true, it pins that
 * object to the right edge of the view at vertical center, plus an offset. Show and Hide toggle
 * this object and the render target.
 */
using UnityEngine;

public class MinimapActivator : MonoBehaviour 
{
	public		Vector2			_relativeOffset = Vector2.zero;
	public		GameObject		_rtt;
	
	private		Camera			_cam;
	private		Transform		_trsCam;
	private		Transform		_trsRtt;
	private		bool			_isNeeded;
	
	
	void Start () 
	{
		_isNeeded = false;
		if ( _rtt != null )
		{
			_trsRtt = _rtt.transform;
			_cam = Camera.mainCamera;
			_trsCam = _cam.transform;

			_trsRtt.parent = _trsCam;
		}
		
		// The object stays active only if _isNeeded is true, and _isNeeded is false at this point.
		gameObject.SetActiveRecursively( _isNeeded );
	}
	
	void Update () 
	{
		if ( _isNeeded == true )
		{
			Rect	r = new Rect();
			r = _cam.pixelRect;
			float	cx = (r.xMin + r.xMax)*0.5f;
			float	cy = (r.yMin + r.yMax)*0.5f;
			Vector3 v = new Vector3( cx , cy, 1.0f);
			v.x = r.xMax;
			v.y = cy;
			
			float	w = r.width;
			float	h = r.height;
			
			// Offsets are fractions of the view size. For an 800×600 rect at the origin, offset
			// (-0.1, 0.2) gives x 720 and y 420, at one unit in front of the camera.
			v.x += _relativeOffset.x*w;
			v.y += _relativeOffset.y*h;
			v = _cam.ScreenToWorldPoint(v);
			// The position is written only when it has changed.
			if ( _trsRtt.position != v )
			{
				_trsRtt.position = v;
			}
		}
		
	}
	
	public void Show()
	{
		gameObject.SetActiveRecursively( _isNeeded );
		if ( _rtt != null )
		{
			_rtt.SetActiveRecursively( _isNeeded );
		}
	}
	
	public void Hide()
	{
		gameObject.SetActiveRecursively( false );
		if ( _rtt != null )
		{
			_rtt.SetActiveRecursively( false );
		}
	}
}
