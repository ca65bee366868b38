using UnityEngine;

public class InputManagerInterfaceBuggy : MonoBehaviour 
{
	public GestureManager 	_gestureManager;
	public string			_inputMobile = string.Empty;
	public float			_valueInput;
	public bool				_onTouchEnd;
	
	// Use this for initialization
	void Start () 
	{
		_gestureManager.evtSlide 	+= onSlide;
		_gestureManager.evtTouchEnd += onTouchEnd;
	}
		
	void onSlide(Vector3 vec)
	{
		// A dot product above 0.5 with a unit axis means the swipe lies within 60 degrees of that
		// axis. A leftward swipe is stored as "right" and an upward swipe as "down".
		if (Vector3.Dot(vec.normalized, Vector3.right * -1) > 0.5f)
		{
			_inputMobile = "right";
			// For a unit vector, x falls between -1 and 1; it is only written for horizontal
			// swipes.
			_valueInput	 = vec.normalized.x;
		}
			
		else if (Vector3.Dot(vec.normalized, Vector3.right) > 0.5f)
		{
			_inputMobile = "left";
			_valueInput	 = vec.normalized.x;
		}
			
		else if (Vector3.Dot(vec.normalized, Vector3.up * -1) > 0.5f)
			_inputMobile = "up";
			
		else if (Vector3.Dot(vec.normalized, Vector3.up) > 0.5f)
			_inputMobile = "down";
	}
	
	void onTouchEnd(Vector3 vec)
	{
		// Only a horizontal swipe leaves a step pending; a tap must not, or the next swipe steps twice.
		_onTouchEnd = _inputMobile == "right" || _inputMobile == "left";
	}
	
}
