/*
 * Moves a camera after a target transform each physics step through a delegate state, Follow or
 * the empty Idle. CameraOnBuggy picks the named child of a buggy as target and starts Follow;
 * Follow clears the boost flag after each run, so OnBoost must be called every step to keep the
 * effect. Follow widens the view and pushes the camera forward with jitter while boosting, eases
 * position and aim, limits lag and keeps clear of layer 8 surfaces.
 */
using System;
using UnityEngine;

public class BuggyCameraFollow : MonoBehaviour
{
	//Buggy that we follow
	public string	_targetName = "targetCam";
	public Transform	_target;

	//Max distance between camera and target
	public	float		_maxDistance;
	public	float		_positionFactor = 5.0f;
	public	float		_lookAtFactor	= 0.5f;
		
	//Positionnal offset
	public	Vector3		_positionOffset;
	//targeting Offset
	public	Vector3		_targetOffset;
	
	private Transform		_trs;
	
	public	GameObject	_buggyFollow;

	private	Camera			_cam;
	
	private	float			_offsetBoost;
	private float			_offsetBoostMax;
	private float			_offsetSpeed;
	private	Vector3			_shakeVector;
	
	private	float			_fovInit;
	private	float			_fov;
	private	bool			_boost;
	
	private	FSMState		_currentState;

	private	RaycastHit		hit = new RaycastHit();
	/// <summary>
	/// Replaced in Start by layer 8 only.
	/// </summary>
	private	LayerMask		raycastLayers = -1;

	//////////////////////////////////////////////////////////////////////////////
	// Initialisation
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Initialises the camera.
	/// </summary>
	private void Start ()
	{
		_trs 	= transform;

		// if we start in idle
		if (_currentState == null)
		{
			// Reached only when no state was set before Start, e.g. by CameraOnBuggy; a target
			// assigned in the Inspector starts Follow at once.
			if (_target	!= null)
			{
				_currentState = new FSMState(Follow);
			}
			else
			{
				_currentState = new FSMState(Idle);
			}
		}
		
		_cam			= camera;
		_offsetBoost	= 0.0f;
		_offsetBoostMax	= 5.0f;
		_offsetSpeed	= 3.0f;
		
		_shakeVector	= Vector3.zero;
		
		raycastLayers	= 1<<8;
		
		_fovInit		= _cam.fov;
		_fov			= _fovInit;
		
		_boost			= false;
	}
	
	#region Behaviours
	//////////////////////////////////////////////////////////////////////////////
	// Fixed Update FSM
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Runs the current state.
	/// </summary>
	private void FixedUpdate ()
	{		
		if (_currentState != null)
		{
			_currentState();
		}
	}
	
	private void Idle()
	{
	}
	
	//follow state
	private void Follow()
	{
		Vector3 buggyToCam	= _target.TransformDirection(_positionOffset);
		Vector3 buggyLookAt = _target.TransformDirection(_targetOffset);
		
		// Sets the boost value depending on whether the buggy is boosting
		if (_boost)
		{
			// The field of view grows 30 per second up to 80, and the forward offset 3 per second
			// up to 5, plus a random jitter of radius 0.125.
			_fov += 30.0f*Time.deltaTime;
			_offsetBoost += Time.deltaTime*_offsetSpeed;
			
			_offsetBoost = Mathf.Clamp (_offsetBoost, 0, _offsetBoostMax);
			
			_shakeVector = Vector3.forward*_offsetBoost  + 0.125f*UnityEngine.Random.onUnitSphere;
		}
		else
		{
			// Without boost the field of view falls 15 per second to its start value and the
			// offset 1.5 per second to 0.
			_fov         -= 15.0f * Time.deltaTime;
			_offsetBoost -= Time.deltaTime * _offsetSpeed * 0.5f;
			
			_offsetBoost = Mathf.Clamp (_offsetBoost, 0, _offsetBoostMax);
			
			_shakeVector = Vector3.forward * _offsetBoost;
		}
		
		_fov = Mathf.Clamp (_fov, _fovInit, 80.0f);
		_cam.fov = _fov;
		
		Vector3 buggyShake = _target.TransformDirection(_shakeVector);
		
		Vector3 destination = _target.position + buggyToCam + buggyShake;
		
		Vector3 newPosition		= Vector3.Lerp (transform.position, destination, Time.deltaTime*_positionFactor);
		Vector3 newTargetLookAt = Vector3.Lerp (transform.position +transform.forward, _target.position + buggyLookAt, Time.deltaTime*_lookAtFactor);
				
		// Lag beyond _maxDistance is cut along the same line, e.g. with _maxDistance 3 a point 5
		// from the destination is placed 3 from it.
		float dist = Vector3.Magnitude(newPosition-destination);
		
		dist = Mathf.Clamp (dist, 0.0f, _maxDistance);

		newPosition = destination + Vector3.Normalize(newPosition - destination)* dist;
		
		//Checking raycast
		if (Physics.Raycast (newPosition, Vector3.down, out hit, 2.0f, raycastLayers.value))
		{
			// A layer 8 surface within 2 below, else one within 5 above, puts the camera 2 above
			// the hit point.
			newPosition = hit.point+Vector3.up*2.0f;
		}
		else if (Physics.Raycast (newPosition, Vector3.up, out hit, 5.0f, raycastLayers.value))
		{
			newPosition = hit.point+Vector3.up*2.0f;
		}
		// Aims before moving, so the look direction is taken from the previous position.
		transform.LookAt (newTargetLookAt);
		transform.position = newPosition;
		
		_boost = false;
	}
	#endregion
	
	#region Events
	
	//Target acquisition
	public void CameraOnBuggy(GameObject Buggy)
	{
			
		if (Buggy != null)
		{
			_buggyFollow = Buggy;
			// An empty name falls back to the default child name.
			if (_targetName == string.Empty)
			{
				_targetName = "targetCam";
			}
			_target = ToolBox.GetChildByName(_buggyFollow, _targetName).transform;
			_currentState = new FSMState(Follow);
		}
	}
	
	public void OnIdle()
	{
		_currentState = new FSMState(Idle);
	}
	
	public void OnBoostStart()
	{
		_shakeVector = Vector3.zero;
	}
	
	public void OnBoost()
	{
		_boost = true;	
	}

	public void OnBoostEnd()
	{
	}
	#endregion
}
