using UnityEngine;

/// <summary>
/// Turns mouse button 0, which also reports the first touch on mobile, into tap, long press, slide,
/// start and end events, read once per frame.
/// </summary>
public class GestureManager : MonoBehaviour
{
	// gesture event.
	public event gestureEvent evtTap;
	public event gestureEvent evtLongPress;
	public event gestureEvent evtSlide;	
	public event gestureEvent evtTouchStart;
	public event gestureEvent evtTouchEnd;
	
	// PRIVATE VARIABLE.
	private Vector3 _touchStart = Vector3.zero;
	private Vector3 _touchEnd = Vector3.zero;
	private Vector3 _touchFrame = Vector3.zero;
	private Vector3 _touchLastFrame = Vector3.zero;	
	private float _touchChrono = 0f;
	private bool _isTouchStart = false;
	private bool _isTouchEnd = false;
	private bool _isTouching = false;
	private bool _isLongPress = false;
	
	// INSPECTOR VARIABLE.
	public float _longPressLength = 1f;
	public float _tapOffset = 8f;
	
	private void Start ()
	{
		// DEFAULT VAR.
		_touchStart = Vector3.one * -1;
		_touchEnd = Vector3.one * -1;
		_touchFrame = Vector3.one * -1;
		_touchLastFrame = Vector3.one * -1;
		_touchChrono = 0f;
		_isTouchStart = false;
		_isTouchEnd = false;
		_isTouching = false;
		_isLongPress = false;
	}
	
	private void Update()
	{
		// RESET VAR.
		_isTouchStart = false;
		_isTouching = false;
		_isTouchEnd = false;
		
		
		// TOUCH START.
		if(Input.GetMouseButtonDown(0))
		{
			_isTouchStart = true;
			_touchStart = Input.mousePosition;
			_touchEnd = _touchStart;
			_touchFrame = _touchStart; 
			_touchChrono = 0f;
			_isLongPress = false;
		}
		// TOUCH IN PROGRESS.
		else if(Input.GetMouseButton(0))
		{
			_isTouching = true;
			_touchFrame = Input.mousePosition;
			_touchEnd = _touchFrame;
			// deltaTime is already scaled by timeScale, so a long press never completes while the game
			// is paused at timeScale 0.
			_touchChrono += Time.deltaTime;
		}
		// TOUCH END.
		else if(Input.GetMouseButtonUp(0))
		{
			_isTouchEnd = true;
			_touchEnd = Input.mousePosition;
			_touchFrame = _touchEnd;
			_touchChrono += Time.deltaTime;
		}
        else
        {
            // No button activity this frame: clear the positions and timer so a stale press cannot
            // trigger a long press.
            _touchStart = Vector3.one * -1;
			_touchEnd = Vector3.one * -1;
			_touchFrame = Vector3.one * -1;
			_touchChrono = 0f;
        }
		
		// TRIGGER LONG TAP.
		if(_touchChrono >= _longPressLength && Vector3.Magnitude(_touchEnd-_touchStart) < _tapOffset)
		{
			// A press held this long is no tap when it ends.
			_isLongPress = true;

			// The timer only resets when a listener exists, so with no listener the check passes
			// on every later frame.
			if(evtLongPress != null) 
			{
				evtLongPress(_touchFrame);
				_touchChrono = 0f;
			}
		}
		
		// TRIGGER TOUCH START.
		if(_isTouchStart && evtTouchStart != null)
		{
			evtTouchStart(_touchStart);
		}	
		
		// TRIGGER TOUCH END.
		if(_isTouchEnd)
		{
			if(evtTouchEnd != null)
			{
				evtTouchEnd(_touchEnd);
			}
			
			// TRIGGER TAP.
			if(!_isLongPress && Vector3.Magnitude(_touchEnd-_touchStart) < _tapOffset && evtTap != null)
			{
				evtTap(_touchStart);
			}
		}
		
		// TRIGGER SLIDE.
		if(_isTouching && Vector3.Magnitude(_touchEnd-_touchStart) > _tapOffset && evtSlide != null)
		{
			// Previous minus current frame, so dragging right by 5 pixels gives (-5,0,0).
			evtSlide(_touchLastFrame-_touchFrame);
		}
		
		// SAVE LAST FRAME VALUE.
		_touchLastFrame = _touchFrame;
	}
}
