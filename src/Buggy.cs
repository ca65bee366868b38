/*
 * Drives the player's buggy through a state number that decides, each frame and physics step,
 * whether the Car is updated from touch input or held still. Start wires it to the Car and to the
 * checkpoint manager and waypoint spline found by tag, whose callbacks change state, respawn or
 * play sounds. While driving, the spline and stuck tests warn or respawn, and touch flags from
 * GetInput become boost force in onBoost.
 */
using System;
using UnityEngine;

/// <summary>
/// Script decrivant le comportement du buggy.
/// </summary>
public class Buggy : MonoBehaviour 
{
	/// <summary>
	/// Raised once the buggy has faced against the spline for a second, then every frame it still
	/// does.
	/// </summary>
	public event WrongDirection _wrongDirection;
	/// <summary>
	/// Raised every frame the buggy is past the next checkpoint or farther than _distanceMin from
	/// the spline.
	/// </summary>
	public event Warning	_warning;

	//Build value
	[SerializeField]
	private int 			_valueBoostPropulsion = 2000000;

	/// <summary>
	/// Start fires once per press when boosting begins, evtBoost every boosted step, evtBoostEnd
	/// when the gauge empties or fingers lift.
	/// </summary>
	public event BaseEvent 	evtBoostStart;
	public event BaseEvent 	evtBoost;
	public event BaseEvent 	evtBoostEnd;
	
	public Car			_car;
	[HideInInspector]
	public CheckPointManager _checkpointManager;
	private WaypointsFromAnim	_waypoint;
	
	[SerializeField]
	private int			_distanceMax;
	[SerializeField]
	private int			_distanceMin;
	/// <summary>
	/// Squared in Start to match the squared spline distance in TestPosition; e.g. _distanceMax 20
	/// gives 400.
	/// </summary>
	private int			_distanceMaxSqr;
	private int			_distanceMinSqr;
	
	private bool 		_newBoost;
	private bool 		_boostPressed;
	private bool		_boostEnd;
	private Vector3 	velocity;
	
	private float		_timerReposition;
	private float		_timerWrongDirection;
	
	private Vector3		_lastPosition;
	
	private bool		_reverseCar;
	/// <summary>
	/// A stateCheckPoint value, so the missed-checkpoint sound plays once per miss.
	/// </summary>
	private int			_frameCheckPointFailed;
	
	private int			_state;
	/// <summary>
	/// Saved by OnPause: the position is pinned every paused frame and the velocities are restored
	/// by Driving.
	/// </summary>
	private Vector3		_pausePosition;
	private Vector3		_pauseVelocity;
	private Vector3		_pauseAngularVelocity;
	private Transform	_trs;
	
	//Local enumerate for Index state
	private enum states{
		PRERACE		= 0,
		DRIVING		= 1,
		CRASHING	= 2,
		PAUSE		= 3,
		RECOVERING	= 4,
		POSTRACE	= 5
	};

	private enum stateCheckPoint{
		NOCHECKPOINTFAILED = 0,
		FIRST_FRAME_CHECKPOINTFAILED = 1,
		CHECKPOINTFAILED = 2
	};
	#region Initialisation
	//////////////////////////////////////////////////////////////////////////////
	// Initialisation des differents parametres
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Initialise le buggy.
	/// </summary>
	void Start () 
	{
		// -1 matches no state, so both updates keep the buggy stopped until a state method runs.
		_state = -1;
		_trs = transform;
		_distanceMaxSqr = _distanceMax * _distanceMax;
		_distanceMinSqr = _distanceMin * _distanceMin;
		
		//init the buggy script
		_car = GetComponent<Car>();
		_car.startCar();
		
		//Add event
		_car._carIsFlipped	+= CarIsFlipped;
		_car._carCanDriving	+= Driving;
		
		_car.steer				= 0.0f;
		_reverseCar 			= false;
		_car.spaceBar 			= false;
		if(_car.throttle < 0.0f)
			_car.throttle			= 0.0f;
		
		_newBoost			= false;
		_boostPressed		= false;
		_boostEnd			= false;
		
		// Both lookups are optional here, yet the DRIVING updates and Reset call into _waypoint
		// and _checkpointManager, so a race scene needs both tagged objects.
		if(GameObject.FindGameObjectWithTag("CheckPoint") != null){
			_checkpointManager = GameObject.FindGameObjectWithTag("CheckPoint").GetComponent<CheckPointManager>();
			// Add Event
			_checkpointManager._repo				+= Repositioning;
			_checkpointManager._checkpointPast		+= CheckPoint_Past;
		}
		if (GameObject.FindGameObjectWithTag("Waypoint") != null){
			//Waypoint
			_waypoint = GameObject.FindGameObjectWithTag("Waypoint").GetComponent<WaypointsFromAnim>();
			_waypoint._evtOnAccessible 			+= OnWaypointAccessible;
		}
		
		_car.rigidbody.sleepVelocity = 0.5f;
		_car.rigidbody.sleepAngularVelocity = 0.5f;
		
		_lastPosition	= _trs.position;
		
	}
	
	
	/// <summary>
	/// Resets the buggy.
	/// </summary>
    public void Reset(){
		// Detaches the handlers Start attached, then resets car, checkpoints and boost gauge, sets
		// state -1 and re-projects the checkpoints onto the spline.
		_car._carIsFlipped	-= CarIsFlipped;
		_car._carCanDriving	-= Driving;
		_waypoint._evtOnAccessible 			-= OnWaypointAccessible;
		// Remove Event
		_checkpointManager._repo				-= Repositioning;
		_checkpointManager._checkpointPast		-= CheckPoint_Past;
		
		_car.ResetCar();
		_state = -1;
		
		// Reset buggy configuration
		_car.rigidbody.sleepVelocity = 0.5f;
		_car.rigidbody.sleepAngularVelocity = 0.5f;
		// Reset CheckPoint
		_checkpointManager.reset();
		//Reset Boost
		BoostManager.setBoostValue(0f);

		
		_lastPosition	= _trs.position;
		//Reset waypoint
		OnWaypointAccessible();
    }
	#endregion
	
	#region Update FixedUpdate
	
	//////////////////////////////////////////////////////////////////////////////
	// Update
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Raises the update event.
	/// </summary>
	void Update () 
	{
		// Input and the Car update run only in DRIVING and CRASHING; every other value, -1
		// included, zeroes the velocities each frame.
		switch(_state){
		case (int)states.PRERACE:
			BuggyStop();
			break;
		case (int)states.DRIVING:
			GetInput();
			_car.updateCar();
			if(_waypoint.Accessible())
				TestPosition();
			break;
		case (int)states.CRASHING:
			_car.updateCar();
			break;
		case (int)states.PAUSE:
			BuggyStop();
			BuggyPause();
			
			break;
		case (int)states.RECOVERING:
			BuggyStop();
			break;
		case (int)states.POSTRACE:
			BuggyStop();
			break;
		default:
			BuggyStop();
			break;
		}
	}
	
	/// <summary>
	/// Fixed Update.
	/// </summary>
	void FixedUpdate()
	{
		switch(_state){
		case (int)states.PRERACE:
			break;
		case (int)states.DRIVING:
			_car.FixedupdateCar();
			TestBlocking();
			onBoost();
			break;
		case (int)states.CRASHING:
			_car.FixedupdateCar();
			break;
		case (int)states.PAUSE:
			break;
		case (int)states.RECOVERING:
			break;
		case (int)states.POSTRACE:
			break;
		default:
			break;
		}
	}
	#endregion
	#region Buggy State and Reset
	/// <summary>
	/// Buggies the is flipped.
	/// </summary>
	public void CarIsFlipped()
	{
		//Buggy is flipped
		_car.FlipCar();
	}
	/// <summary>
	/// Changes the state.
	/// </summary>
	/// <param name='s'>
	/// S.
	/// </param>
	public void changeState(int s)
	{
		_state = s;
	}
	/// <summary>
	/// Buggies the is pre race.
	/// </summary>
	public void Prerace()
	{
		//state = _Prerace
		changeState((int)states.PRERACE);
	}
	/// <summary>
	/// Buggies the is driving.
	/// </summary>
	public void Driving()
	{
		// Leaving pause restores the velocities OnPause saved; from other states the rigidbody
		// keeps its own.
		if(_state == (int)states.PAUSE){
			_car.rigidbody.velocity = _pauseVelocity;
			_car.rigidbody.angularVelocity = _pauseAngularVelocity;
		}
		changeState((int)states.DRIVING);
	}
	/// <summary>
	/// Buggies the is post race
	/// </summary>
	public void Postrace()
	{
		//state = _Postrace
		changeState((int)states.POSTRACE);
	}
	/// <summary>
	/// Buggies the pausement.
	/// </summary>
	public void OnPause()
	{
		_pausePosition = _car.rigidbody.position;
		_pauseVelocity = _car.rigidbody.velocity;
		_pauseAngularVelocity = _car.rigidbody.angularVelocity;
		//state = _OnPause
		changeState((int)states.PAUSE);
	}
	#endregion
	
	#region respawing
		/// <summary>
	/// Repositioning.
	/// </summary>
	public void Repositioning()
	{
		// With no current checkpoint, only an error is logged and the buggy stays put.
		Transform transf = _checkpointManager.CurrentCheckPoint();
		
		if(transf != null){
    		Repositioning(transf);
    	}
    	else
    		Debug.LogError("0 Checkpoint!!!");
	}
	/// <summary>
	/// Repositioning the specified transf.
	/// </summary>
	/// <param name='transf'>
	/// Transformation.
	/// </param>
	public void Repositioning(Transform transf)
	{
		_trs.position = transf.position;
		_trs.rotation = transf.rotation;
		
		BuggyStop();
		// Driving restores these on leaving pause, so a buggy respawned from the pause screen
		// starts from rest too.
		_pauseVelocity = Vector3.zero;
		_pauseAngularVelocity = Vector3.zero;
	}
	
	public void Repositioning(Vector3 position, Vector3 vectorLook)
	{
		_trs.position = position;
		_trs.LookAt(vectorLook);
		BuggyStop();
	}

	
	public void Repositioning(Vector3 position)
	{
		_trs.position = position;
		
		BuggyStop();
	}


	/// <summary>
	/// Buggies the stop.
	/// </summary>
	private void BuggyStop(){
		_car.rigidbody.velocity = Vector3.zero;
	 	_car.rigidbody.angularVelocity = Vector3.zero;
    }
	
	/// <summary>
	/// Buggies the pause.
	/// </summary>
	private void BuggyPause(){
		_car.rigidbody.position = _pausePosition;
	}
	#endregion
	#region Waypoint
	
	/// <summary>
	/// Distance.
	/// </summary>
	private float DistanceBuggySpline(Vector3 vec)
	{
		return Mathf.Sqrt((vec.x - _trs.position.x) * (vec.x - _trs.position.x)+
				   	   (vec.z - _trs.position.z) * (vec.z - _trs.position.z)+
				       (vec.y - _trs.position.y) * (vec.y - _trs.position.y));
	}
	/// <summary>
	/// Tests the position.
	/// </summary>
	private void TestPosition()
	{
		// relativePoint is the nearest spline point's position along the spline, the same measure
		// checkpoints store in _percent; dis is squared.
		Vector3 nearest 	= _waypoint.GetNearestPoint(_trs.position);
		Vector3 lookAtPoint = _waypoint.GetLookAtPoint(_trs.position);
		float relativePoint = _waypoint.GetRelativePosition(nearest);
		float dis = Vector3.SqrMagnitude(nearest - _trs.position);
		
		// E.g. dis 450 against _distanceMaxSqr 400: respawn at the current checkpoint.
		if(_distanceMaxSqr < dis){
			Repositioning();
		}
		if(_checkpointManager.NextCheckPoint() != null){
			// Past the next checkpoint: warn every frame and step _frameCheckPointFailed 0 → 1 →
			// 2, so the failure sound plays on the second frame only, until the buggy is back
			// behind it.
			if(relativePoint > _checkpointManager.NextCheckPoint()._percent){
				if(_warning != null)
					_warning();
				if(_frameCheckPointFailed == (int)stateCheckPoint.FIRST_FRAME_CHECKPOINTFAILED){
					if(_car.sound != null)
						_car.sound.SoundCheckPoint(false);
					_frameCheckPointFailed = (int)stateCheckPoint.CHECKPOINTFAILED;
				}
				else if(_frameCheckPointFailed == (int)stateCheckPoint.NOCHECKPOINTFAILED){
					_frameCheckPointFailed = (int)stateCheckPoint.FIRST_FRAME_CHECKPOINTFAILED;
				}
			}
			else{
				_frameCheckPointFailed = (int)stateCheckPoint.NOCHECKPOINTFAILED;
			}
		}
		// The wrong-way test runs only when within _distanceMin of the spline.
		if(_distanceMinSqr < dis){
			if(_warning != null)
				_warning();
		}
		else if(Vector3.Dot (Vector3.Normalize(lookAtPoint - nearest), _trs.TransformDirection(Vector3.forward)) < 0.0f){
			// The timer stops growing at 1 s, so from then on the event fires every frame until
			// the buggy turns.
			if(_timerWrongDirection >= 1.0f){
				if(_wrongDirection != null)
					_wrongDirection();
			}
			else
				_timerWrongDirection = _timerWrongDirection + Time.deltaTime;
		}
		else{
			_timerWrongDirection = 0.0f;
		}
	}
	#endregion
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Test the blocking.
	/// </summary>
    private void TestBlocking()
    {
		// Detection d'un buggy immobile et en l'air
		if(Mathf.Approximately(Mathf.Round(_car.rigidbody.velocity.x * 10.0f) / 10.0f, 0.0f) &&
		   Mathf.Approximately(Mathf.Round(_car.rigidbody.velocity.y * 10.0f) / 10.0f, 0.0f) &&
		   Mathf.Approximately(Mathf.Round(_car.rigidbody.velocity.z * 10.0f) / 10.0f, 0.0f) &&
		   Mathf.Approximately(Mathf.Round(_car.rigidbody.angularVelocity.x * 10.0f) / 10.0f, 0.0f) &&
		   Mathf.Approximately(Mathf.Round(_car.rigidbody.angularVelocity.y * 10.0f) / 10.0f, 0.0f) &&
		   Mathf.Approximately(Mathf.Round(_car.rigidbody.angularVelocity.z * 10.0f) / 10.0f, 0.0f) && !_car.WheelIsGround())
		{
			// Reached when every velocity and spin component rounds to zero at one decimal, i.e.
			// stays under about 0.05 (0.04 gives 0, 0.06 gives 0.1), with no wheel grounded.
			_timerReposition += Time.fixedDeltaTime;
			if(_timerReposition > 5.0f){
				// After 5 s of steps the buggy goes to the spline point nearest its position
				// shifted by -10 on each axis, facing the look-at point; the timer is not reset,
				// so this repeats while stuck.
				Repositioning(_waypoint.GetNearestPoint(_trs.position - new Vector3(10.0f,10.0f,10.0f)), 
							  _waypoint.GetLookAtPoint(_trs.position));
			}
			_lastPosition	= _trs.position;
			// Returning skips the reset below, so stuck time carries into the next step.
			return;
		}	
		// Second case: throttle on, airborne and not moved at all since the last step.
		if(_car.throttle > 0.0f && !_car.WheelIsGround() && _lastPosition == _trs.position){
			_timerReposition += Time.fixedDeltaTime;
			if(_timerReposition > 5.0f){
				Repositioning(_waypoint.GetNearestPoint(_trs.position - new Vector3(10.0f,10.0f,10.0f)), 
							  _waypoint.GetLookAtPoint(_trs.position));
			}
		}
		else{
			_timerReposition = 0.0f;
		}
		_lastPosition	= _trs.position;
    }
	
	#region Control
	/// <summary>
	/// Gets the speed.
	/// </summary>
	/// <returns>
	/// The speed.
	/// </returns>
    public float GetSpeed()
	{
		return _car.GetSpeed();
	}
	
    /// <summary>
    /// Gets the input.
    /// </summary>
    private void GetInput()
    {
		if(!_reverseCar){
        	// Forward throttle is step time × 0.01, e.g. 0.0002 at 50 fps; reverse negates it, and
        	// a throttle at or below zero clears spaceBar.
        	_car.throttle= Mathf.Clamp(Time.deltaTime * 0.01f, -1.0f, 1.0f);
		}
		else{
			_car.throttle= Mathf.Clamp(-Time.deltaTime * 0.01f, -1.0f, 1.0f);
			if(_car.throttle <= 0 ){
				_car.spaceBar = false;
			}
		}
		
		if(Input.touchCount == 1){
			// Screen.width is an int, so at 1200 pixels a single touch right of 600 + 200 = 800
			// steers right and one left of 400 steers left; steer moves 3 per second, full lock in
			// a third of a second, and throttle halves.
			if(Input.GetTouch(0).position.x > (Screen.width/2) + (Screen.width/6)){
				//clamp 
				_car.steer      = Mathf.Clamp(_car.steer + Time.deltaTime * 3f, -1.0f, 1.0f);
				_car.throttle *= 0.5f;
			}
		}
		
		if(Input.touchCount == 1){
			if(Input.GetTouch(0).position.x < (Screen.width/2) - (Screen.width/6)){
				//clamp 
				_car.steer      = Mathf.Clamp(_car.steer - Time.deltaTime * 3f, -1.0f, 1.0f);
				_car.throttle *= 0.5f;
			}
		}

		if(Input.touchCount <= 0){
			_car.steer     = 0;
			_reverseCar    = false;
			_car.spaceBar  = false;
			if(_car.throttle < 0)
				_car.throttle = 0;
		}
		
		// Two or more fingers arm the boost and cancel reverse and steering: the start is armed once
		// a press, and lifting them arms the end; onBoost clears each after it has run.
		if(Input.touchCount >= 2){
			if(!_boostPressed)
				_newBoost	= true;
			_boostPressed	= true;
			_reverseCar 	= false;
			_car.spaceBar 	= false;
			_car.steer		= 0.0f;
		}
		if(Input.touchCount <= 1){
			if(_boostPressed)
				_boostEnd	= true;
			_newBoost 		= false;
			_boostPressed	= false;
		}
		Debug.Log ("Throttle = " + _car.throttle);
		Debug.Log ("steer = " + _car.steer);
		Debug.Log ("reverseCar = " + _reverseCar + " space bar = " + _car.spaceBar);
    }
	#endregion
	#region Boost
	
	/// <summary>
	/// Test le boost pour le pourvoir a activer ou desactiver.
	/// </summary>
	private void onBoost()
	{
		// Runs in FixedUpdate, where Time.deltaTime is the fixed step. The start fires only with
		// gauge left and wheels grounded; until then _newBoost stays set and is retried each step.
		if(_newBoost){
			if(BoostManager.getBoostValue() > 0.0f &&
				_car.WheelIsGround()){
				_newBoost = false;
				if(_car.sound != null)
					_car.sound.SoundBoost(true);
				if (evtBoostStart != null)
					evtBoostStart();
			}
		}
		if(_boostPressed){
			// Each grounded step drains 0.005, so a full gauge lasts 200 steps, 4 s at 50 steps
			// per second.
			if(BoostManager.getBoostValue() > 0){
				if(_car.WheelIsGround()){
					BoostManager.setBoostValue (BoostManager.getBoostValue() - 0.005f);
					_car.rigidbody.AddForce (_trs.forward * _valueBoostPropulsion * Time.deltaTime, ForceMode.Force);
					if (evtBoost != null)
						evtBoost();
				}
			}
		}
		// An empty gauge raises evtBoostEnd on every step the press continues.
		if(_boostPressed){
			if(BoostManager.getBoostValue() <= 0.0f){
				BoostManager.setBoostValue (0.0f);
				if(_car.sound != null)
					_car.sound.SoundBoost(false);
				if (evtBoostEnd != null)
					evtBoostEnd();
			}
		}
		// The fingers were lifted: the boost ends once.
		if (evtBoostEnd != null && _boostEnd)
		{
			// Cleared only here, so with no evtBoostEnd listener the pending end stays set.
			_boostEnd = false;
			if(_car.sound != null)
				_car.sound.SoundBoost(false);
			evtBoostEnd();
		}
	}
	#endregion
	#region Mouvement
	/// <summary>
	/// GetInput negates the throttle until GoodDirectionCar, two fingers or a frame without touches
	/// clears reverse.
	/// </summary>
	public void ReverseCar()
	{
		Debug.Log ("ReverseCar");
		_reverseCar = true;
		_car.spaceBar = true;
	}
	
	public void GoodDirectionCar()
	{
		Debug.Log ("GoodDirectionCar");
		_reverseCar = false;
		_car.spaceBar = false;
		_car.throttle = 0;
	}
	#endregion
	#region Event sound
	public void CheckPoint_Past()
	{
		if(_car.sound != null)
			_car.sound.SoundCheckPoint(true);
	}
	
	#endregion
	
	private void OnWaypointAccessible()
	{
		// Each checkpoint gets the spline position of its nearest spline point, which TestPosition
		// compares relativePoint against.
		for(int i = 0 ; i < _checkpointManager._listCheckPoint.Length ; i++)
			_checkpointManager._listCheckPoint[i]._percent = _waypoint.GetRelativePosition(_waypoint.GetNearestPoint(_checkpointManager._listCheckPoint[i].transform.position));
	}
}
