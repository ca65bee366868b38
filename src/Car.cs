using UnityEngine;

/// <summary>
/// The buggy's vehicle. Its owner (Buggy or CarSimple) drives it through startCar, updateCar and
/// FixedupdateCar, and sets throttle, steer and spaceBar.
/// </summary>
public class Car : MonoBehaviour
{
	public event CarIsFlipped	_carIsFlipped;
	public event CarCanDriving	_carCanDriving;
	
	public SoundController	sound;
	public float			steer;
	public float			throttle;
	public bool				spaceBar;
	
	// Wheel colliders and wheel meshes, both ordered front left, front right, back left, back right.
	// The meshes must not sit under the collider objects: a ghost copy destroys those whole.
	[SerializeField]
	private WheelCollider[]	_wheels;
	[SerializeField]
	private Transform[]		_wheelGraphics;
	
	// The owner's throttle is tiny (deltaTime * 0.01): this brings it to 1 at 60 frames a second.
	[SerializeField]
	private float			_throttleFactor = 6000.0f;
	[SerializeField]
	private float			_topSpeed = 20.0f;
	[SerializeField]
	private float			_acceleration = 10.0f;
	[SerializeField]
	private float			_reverseFactor = 0.5f;
	// Turn rate in radians per second, reached from _turnSpeed metres per second on.
	[SerializeField]
	private float			_turnRate = 1.5f;
	[SerializeField]
	private float			_turnSpeed = 5.0f;
	[SerializeField]
	private float			_steerAngle = 30.0f;
	// Share of the sideways speed the wheels remove per second, per unit of sideways stiffness.
	[SerializeField]
	private float			_sideGrip = 5.0f;
	// Sideways speed from which a grounded wheel skids.
	[SerializeField]
	private float			_skidSpeed = 3.0f;
	// The car counts as flipped while its up vector's height stays below _flipLimit for _flipDelay s.
	[SerializeField]
	private float			_flipLimit = 0.3f;
	[SerializeField]
	private float			_flipDelay = 2.0f;
	
	private Transform			_trs;
	private Vector3				_startPosition;
	private Quaternion			_startRotation;
	private WheelFrictionCurve[]	_defaultForward;
	private WheelFrictionCurve[]	_defaultSideways;
	private Quaternion[]		_graphicRotation;
	private int[]				_skidIndex;
	private Skidmarks			_skidmarks;
	private float				_flipTimer;
	private float				_spin;
	
	#region Initialisation
	public void startCar()
	{
		_trs = transform;
		_startPosition = _trs.position;
		_startRotation = _trs.rotation;
		_skidmarks = FindObjectOfType(typeof(Skidmarks)) as Skidmarks;
		
		_defaultForward = new WheelFrictionCurve[_wheels.Length];
		_defaultSideways = new WheelFrictionCurve[_wheels.Length];
		_skidIndex = new int[_wheels.Length];
		for(int i = 0 ; i < _wheels.Length ; i++){
			_defaultForward[i] = _wheels[i].forwardFriction;
			_defaultSideways[i] = _wheels[i].sidewaysFriction;
			_skidIndex[i] = -1;
		}
		_graphicRotation = new Quaternion[_wheelGraphics.Length];
		for(int i = 0 ; i < _wheelGraphics.Length ; i++)
			_graphicRotation[i] = _wheelGraphics[i].localRotation;
		_flipTimer = 0.0f;
	}
	
	/// <summary>
	/// Puts the car back where startCar found it, stopped, with its default grip.
	/// </summary>
	public void ResetCar()
	{
		_trs.position = _startPosition;
		_trs.rotation = _startRotation;
		Stop();
		DefaultWhellFriction();
	}
	#endregion
	
	#region Update FixedUpdate
	/// <summary>
	/// Turns the wheel meshes and watches for the car lying on its side or roof.
	/// </summary>
	public void updateCar()
	{
		float forward = Vector3.Dot(rigidbody.velocity, _trs.forward);
		_spin = (_spin + forward / _wheels[0].radius * Mathf.Rad2Deg * Time.deltaTime) % 360.0f;
		for(int i = 0 ; i < _wheelGraphics.Length ; i++)
			_wheelGraphics[i].localRotation = _graphicRotation[i] * Quaternion.Euler(_spin, i < 2 ? steer * _steerAngle : 0.0f, 0.0f);
		
		if(_trs.up.y < _flipLimit){
			_flipTimer += Time.deltaTime;
			if(_flipTimer > _flipDelay){
				_flipTimer = 0.0f;
				if(_carIsFlipped != null)
					_carIsFlipped();
			}
		}
		else
			_flipTimer = 0.0f;
	}
	
	/// <summary>
	/// Drives, turns and grips through the grounded wheels, and lays skid marks while they slide.
	/// </summary>
	public void FixedupdateCar()
	{
		float dt = Time.deltaTime;
		Vector3 velocity = rigidbody.velocity;
		float forward = Vector3.Dot(velocity, _trs.forward);
		float side = Vector3.Dot(velocity, _trs.right);
		float slide = Mathf.Abs(side) / _skidSpeed - 1.0f;
		// Each grounded wheel brings its share of traction and grip.
		float traction = 0.0f;
		float grip = 0.0f;
		int grounded = 0;
		for(int i = 0 ; i < _wheels.Length ; i++){
			WheelHit hit;
			if(_wheels[i].GetGroundHit(out hit)){
				grounded++;
				traction += _wheels[i].forwardFriction.stiffness / _wheels.Length;
				grip += _wheels[i].sidewaysFriction.stiffness / _wheels.Length;
				if(_skidmarks != null && slide > 0.0f){
					_skidIndex[i] = _skidmarks.AddSkidMark(hit.point, hit.normal, slide, _skidIndex[i]);
					continue;
				}
			}
			_skidIndex[i] = -1;
		}
		if(grounded == 0)
			return;
		
		float input = Mathf.Clamp(throttle * _throttleFactor, -1.0f, 1.0f);
		if(input < 0.0f)
			input *= _reverseFactor;
		// The drag grows with the square of the speed and balances full throttle at _topSpeed.
		float accel = traction * _acceleration * (input - forward * Mathf.Abs(forward) / (_topSpeed * _topSpeed));
		velocity += _trs.forward * accel * dt;
		velocity -= _trs.right * side * Mathf.Clamp01(grip * _sideGrip * TrackData.DragMultiplierX() * dt);
		rigidbody.velocity = velocity;
		rigidbody.angularVelocity = _trs.up * steer * _turnRate * Mathf.Clamp(forward / _turnSpeed, -1.0f, 1.0f);
	}
	#endregion
	
	#region Car State
	/// <summary>
	/// Sets the car upright on its heading, stopped, and lets it drive again.
	/// </summary>
	public void FlipCar()
	{
		Vector3 heading = _trs.forward;
		heading.y = 0.0f;
		// Nose straight down or up: the roof points along the heading.
		if(heading.sqrMagnitude < 0.01f){
			heading = _trs.up;
			heading.y = 0.0f;
		}
		_trs.rotation = Quaternion.LookRotation(heading, Vector3.up);
		Stop();
		if(_carCanDriving != null)
			_carCanDriving();
	}
	
	private void Stop()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		_flipTimer = 0.0f;
		for(int i = 0 ; i < _skidIndex.Length ; i++)
			_skidIndex[i] = -1;
	}
	
	public float GetSpeed()
	{
		return rigidbody.velocity.magnitude;
	}
	
	public bool WheelIsGround()
	{
		foreach(WheelCollider wheel in _wheels){
			if(wheel.isGrounded)
				return true;
		}
		return false;
	}
	#endregion
	
	#region Wheel Friction
	public void UpdateWhellFriction(float forward, float sideways)
	{
		for(int i = 0 ; i < _wheels.Length ; i++){
			WheelFrictionCurve curve = _wheels[i].forwardFriction;
			curve.stiffness = forward;
			_wheels[i].forwardFriction = curve;
			curve = _wheels[i].sidewaysFriction;
			curve.stiffness = sideways;
			_wheels[i].sidewaysFriction = curve;
		}
	}
	
	public void DefaultWhellFriction()
	{
		for(int i = 0 ; i < _wheels.Length ; i++){
			_wheels[i].forwardFriction = _defaultForward[i];
			_wheels[i].sidewaysFriction = _defaultSideways[i];
		}
	}
	#endregion
	
	#region Ghost
	/// <summary>
	/// This car's body and wheel meshes. Built from serialized fields, so a fresh Instantiate copy
	/// answers with its own transforms before startCar runs.
	/// </summary>
	public GhostBuggySetup GetGhostData()
	{
		GhostBuggySetup setup = new GhostBuggySetup();
		setup._buggy = transform;
		setup._wheelFrontLeft = _wheelGraphics[0];
		setup._wheelFrontRight = _wheelGraphics[1];
		setup._wheelBackLeft = _wheelGraphics[2];
		setup._wheelBackRight = _wheelGraphics[3];
		return setup;
	}
	
	/// <summary>
	/// The server's ghost racing alongside plays onto its own body and wheels, as the replay does.
	/// </summary>
	public GhostBuggySetup GetGhostRacingData()
	{
		return GetGhostData();
	}
	#endregion
}
