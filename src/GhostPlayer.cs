/*
 * Replays a recorded buggy run on a stripped copy of a buggy by writing interpolated body and
 * wheel transforms every fixed step. A delegate state machine runs from FixedUpdate. Each Enter
 * method installs its own Update as _stateCurrent and its Exit as _stateExit, and ChangeStateTo
 * runs the old exit before swapping in the next Enter. The post-race path (PlayPostRace) needs
 * _record from SetGhostRecord, clones the player's buggy and starts playing at once. The ghost
 * path (SetupGhost) parses XML, adopts the factory's ghost and waits for OnPlayGhost. Both end in
 * Play, and OnIdle destroys the copy.
 */
using System.Xml.Serialization;
using UnityEngine;

public class GhostPlayer : MonoBehaviour 
{
	/// <summary>
	/// Read only in Start: true begins in the post-race Init state, false begins in Idle.
	/// </summary>
	public bool						_play;
	/// <summary>
	/// Multiplies the time drained from _currsor each step; 2 plays the run twice as fast, 0.5 at
	/// half speed.
	/// </summary>
	public float					_playSpeed = 1.0f;
	/// <summary>
	/// Replaced by IsBuggyReady or IsGhostReady with the transforms of the ghost object; these are
	/// the transforms that playback writes.
	/// </summary>
	public GhostBuggySetup			_buggySetup;
	
	private GhostRecord				_record;
	private GhostFrame[]			_frames;
	/// <summary>
	/// Time left in the current frame interval, scaled by _playSpeed; it can drop below zero, and
	/// the overshoot carries into the next interval.
	/// </summary>
	private float					_currsor;
	/// <summary>
	/// Kept between calls so each new interval can be compared with the previous one.
	/// </summary>
	private float					_frameLength;
	private float					_averageFrameLenght;
	/// <summary>
	/// Index of the later frame of the pair being blended; the earlier frame is _index-1.
	/// </summary>
	private int						_index;
	/// <summary>
	/// Set by OnPlayGhost and cleared by OnIdle; GhostUpdate waits on it before playback starts.
	/// </summary>
	private bool					_startGhost;
	private GameObject				_buggyGhost;
	private string					_ghostXml;
	
	private FSMState				_stateCurrent;
	private FSMState				_stateExit;
	
	
	/// <summary>
	/// InitEnter copies _record's frame list, so SetGhostRecord must be called first.
	/// </summary>
	public void PlayPostRace()
	{
		ChangeStateTo( new FSMState(this.InitEnter) );
	}
	
	public void SetupGhost (string xml) 
	{
		_ghostXml = xml;
		ChangeStateTo(new FSMState(this.GhostEnter));
	}
	
	public void OnPlayGhost() 
	{
		// GhostEnter does not clear this flag, so calling this before or after SetupGhost both
		// lead to playback.
		_startGhost = true;
	}
	
	public void OnIdle() 
	{
		_startGhost = false;
		ChangeStateTo( new FSMState(this.IdleEnter) );
	}
	
	// Use this for initialization
	void Start () 
	{
		_startGhost = false;
		if ( _play == true )
		{
			// Assigned directly, so no exit delegate runs; the chosen Enter method runs on the
			// first FixedUpdate.
			_stateCurrent = new FSMState(this.InitEnter);
		}
		else
		{
			_stateCurrent = new FSMState(this.IdleEnter);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void FixedUpdate() 
	{
		if ( _stateCurrent != null )
		{
			_stateCurrent();
		}
	}
	
	/// <summary>
	/// The new state is an Enter method that runs on the next FixedUpdate and then replaces itself
	/// with its Update. The previous exit must run here first, because each Enter overwrites
	/// _stateExit. A null argument leaves the current state untouched.
	/// </summary>
	void ChangeStateTo( FSMState nextState )
	{
		if ( nextState != null )
		{
			if ( _stateExit != null )
			{
				_stateExit();
			}
			
			_stateCurrent = nextState;
		}
	}
	
	void LogRecord()
	{
		foreach ( GhostFrame frame in _record._frameList )
		{
			frame.Log();
		}
	}
	
	/// <summary>
	/// Snaps the body and all four wheels to one frame's stored world pose, with no blending.
	/// </summary>
	void SetBuggyTransform( GhostFrame frame )
	{
		Vector3		v;
		Quaternion	q;
		
		frame.b.GetData(out v, out q);
		_buggySetup._buggy.transform.position = v;
		_buggySetup._buggy.transform.rotation = q;
		
		frame.fl.GetData(out v, out q);
		_buggySetup._wheelFrontLeft.transform.position = v;
		_buggySetup._wheelFrontLeft.transform.rotation = q;
		
		frame.fr.GetData(out v, out q);
		_buggySetup._wheelFrontRight.transform.position = v;
		_buggySetup._wheelFrontRight.transform.rotation = q;
		
		frame.bl.GetData(out v, out q);
		_buggySetup._wheelBackLeft.transform.position = v;
		_buggySetup._wheelBackLeft.transform.rotation = q;
		
		frame.br.GetData(out v, out q);
		_buggySetup._wheelBackRight.transform.position = v;
		_buggySetup._wheelBackRight.transform.rotation = q;
	}
	
	/// <summary>
	/// Blends each of the five transforms from frame0 to frame1 by dt: 0 gives frame0, 1 gives
	/// frame1, 0.5 the midpoint. Unity's Vector3.Lerp and Quaternion.Lerp clamp dt to 0..1, so an
	/// overshooting cursor holds the pose at frame1.
	/// </summary>
	void SmoothBuggyTransform( GhostFrame frame0, GhostFrame frame1, float dt )
	{
		Vector3		v;
		Quaternion	q;
		Vector3		v0;
		Quaternion	q0;
		
		frame0.b.GetData(out v0, out q0);
		frame1.b.GetData(out v, out q);
		_buggySetup._buggy.transform.position = Vector3.Lerp(v0, v, dt);
		_buggySetup._buggy.transform.rotation = Quaternion.Lerp(q0, q, dt);
		
		frame0.fl.GetData(out v0, out q0);
		frame1.fl.GetData(out v, out q);
		_buggySetup._wheelFrontLeft.transform.position = Vector3.Lerp(v0, v, dt);
		_buggySetup._wheelFrontLeft.transform.rotation = Quaternion.Lerp(q0, q, dt);
		
		frame0.fr.GetData(out v0, out q0);
		frame1.fr.GetData(out v, out q);
		_buggySetup._wheelFrontRight.transform.position = Vector3.Lerp(v0, v, dt);
		_buggySetup._wheelFrontRight.transform.rotation = Quaternion.Lerp(q0, q, dt);
		
		frame0.bl.GetData(out v0, out q0);
		frame1.bl.GetData(out v, out q);
		_buggySetup._wheelBackLeft.transform.position = Vector3.Lerp(v0, v, dt);
		_buggySetup._wheelBackLeft.transform.rotation = Quaternion.Lerp(q0, q, dt);
		
		frame0.br.GetData(out v0, out q0);
		frame1.br.GetData(out v, out q);
		_buggySetup._wheelBackRight.transform.position = Vector3.Lerp(v0, v, dt);
		_buggySetup._wheelBackRight.transform.rotation = Quaternion.Lerp(q0, q, dt);
	}
	
	/// <summary>
	/// Sets the fallback interval used in PlayUpdate. With 100 frames, the 10 intervals between
	/// frames 0 and 10 are averaged. With fewer than 10 frames it stays 0.25.
	/// </summary>
	void GetAverageFrameLenght() 
	{
		_averageFrameLenght = 0.25f;
		int length = _frames.Length;
		if ( length > 0 )
		{
			float sampleForAverage = 0.10f;
			int sampleLength = Mathf.FloorToInt( length*sampleForAverage );
			if ( sampleLength > 0 )
				_averageFrameLenght = 0.0f;
			for ( int i=0; i<sampleLength; ++i )
			{
				if ( (i+1) < length )
				{
					_averageFrameLenght += _frames[(i+1)].t - _frames[i].t;
				}
			}
			// Max keeps the divisor at least 1, so with sampleLength 0 the 0.25 default is divided
			// by 1 and kept.
			_averageFrameLenght /= Mathf.Max( sampleLength, 1 );
		}
	}
	
	////////////////////////////////////////////////////
	void InitEnter()
	{
		_frames = _record._frameList.ToArray();
		_index = 0;
		
		_stateExit = new FSMState(InitExit);
		_stateCurrent = new FSMState(InitUpdate);
	}
	void InitUpdate()
	{
		if ( IsBuggyReady() == true )
		{
			ChangeStateTo( new FSMState(this.PlayEnter) );
		}
	}
	void InitExit()
	{
	}
	
	////////////////////////////////////////////////////
	void GhostEnter()
	{
		// XmlSerializer throws on malformed XML, so a bad string stops this state before any
		// frames are read.
		_record = GhostRecord.Load( _ghostXml );
		_frames = _record._frameList.ToArray();
		_index = 0;
		
		_stateExit = new FSMState(this.GhostExit);
		_stateCurrent = new FSMState(this.GhostUpdate);
	}
	void GhostUpdate()
	{
		// Its result is ignored and it is retried every step, so a ghost that appears later is
		// still adopted; only _startGhost decides the move to Play.
		IsGhostReady();
		
		if ( _startGhost == true )
		{ 
			ChangeStateTo( new FSMState(this.PlayEnter) );
		}
	}
	void GhostExit()
	{
	}
	
	// IDLE STATE //////////////////////////////////////
	void IdleEnter()
	{
		if ( _buggyGhost != null )
		{
			GameObject.DestroyImmediate( _buggyGhost );
		}
		
		_stateExit = new FSMState(IdleExit);
		_stateCurrent = new FSMState(IdleUpdate);
	}
	void IdleUpdate()
	{
	}
	void IdleExit()
	{
	}
	
	// PLAY STATE //////////////////////////////////////
	void PlayEnter()
	{
		_currsor = 0.0f;
		// Recomputed on every entry so that it matches the frames currently loaded.
		GetAverageFrameLenght();
		
		_stateExit = new FSMState(PlayExit);
		_stateCurrent = new FSMState(PlayUpdate);
	}
	/// <summary>
	/// _currsor counts down the time left in the current interval, and reaching zero selects the
	/// next pair. Pairs run (0,1), (1,2) … (n-2,n-1), then wrap to (0,1). At least two frames are
	/// required, or indexing goes out of range.
	/// </summary>
	void PlayUpdate()
	{
		if ( _currsor <= 0.0f ) 
		{
			if ( _index >= _frames.Length-1 ) 
			{
				_index = 0;	
			}
			int indexNext = _index + 1;
			if ( indexNext >= _frames.Length ) 
			{
				indexNext = 1;
				_index = 0;
			}
			float frameLengthLast = _frameLength;
			_frameLength = _frames[indexNext].t - _frames[_index].t;
			// A gap more than three times the previous interval is replaced by the average. For
			// example, with a previous interval of 0.1 s, a new one of 0.5 s and a 0.1 s average,
			// the gap plays as 0.1 s, so a pause in the recording causes no long freeze. The check
			// is skipped while no earlier interval exists.
			if ( frameLengthLast > 0.0f && _frameLength > frameLengthLast*3.0f ) 
			{
				_frameLength = _averageFrameLenght;
			}
			_currsor += _frameLength;
			++_index;
		}
		// Fraction of the interval already played. With frames at t 0.0, 0.1 and 0.2, the first
		// call sets _frameLength 0.1, _currsor 0.1 and _index 1, so dt 0 shows frame 0. After a
		// 0.02 s step at speed 1, _currsor is 0.08 and dt is 0.2.
		float dt = 1.0f - (_currsor/_frameLength);
		// Index 0 pairs the last frame with the first, blending across the wrap.
		if ( _index == 0 ) 
		{
			SmoothBuggyTransform( _frames[_frames.Length-1], _frames[_index], dt );
		}
		else
		{
			SmoothBuggyTransform( _frames[_index-1], _frames[_index], dt );
		}

		_currsor -= Time.deltaTime*_playSpeed;
	}
	void PlayExit()
	{
	}
	
	
	public void SetGhostRecord( ref GhostRecord record )
	{
		_record = record;
	}
	
	bool IsGhostReady() 
	{
		_buggyGhost = BuggyFactory2.GetGhost();
		if ( _buggyGhost != null )
		{
			_buggyGhost.tag = "Untagged";
			Car car = _buggyGhost.GetComponent<Car>();
			if ( car != null )
			{
				// Read from the Car before BuggyToGhost removes it; Destroy is deferred to the end
				// of the frame, so the component is still readable here.
				_buggySetup = car.GetGhostRacingData();
				BuggyToGhost();
				
				return true;
			}
		}
		
		return false;
	}
	
	bool IsBuggyReady() 
	{
		GameObject buggy = BuggyFactory2.GetBuggy();
		if ( buggy != null )
		{
			// duplicate
			_buggyGhost = GameObject.Instantiate(buggy) as GameObject;
			_buggyGhost.name = "GhostBuggy";
			_buggyGhost.tag = "Untagged";
			// Parked far from the track until the first PlayUpdate writes a recorded pose.
			_buggyGhost.transform.position = Vector3.one*1000.0f;
			
			ToolBox.SetCameraFollowToPostRaceBuggy( _buggyGhost );
			// The original is deactivated, not destroyed, so only the copy is visible during the
			// replay.
			buggy.SetActiveRecursively( false );
			
			Car car = _buggyGhost.GetComponent<Car>();
			if ( car != null )
			{
				// Taken from the copy's Car, so playback moves the copy's transforms and not the
				// deactivated original's.
				_buggySetup = car.GetGhostData();
				BuggyToGhost();
				
				return true;
			}
		}	
	
		return false;
	}
	
	void BuggyToGhost()
	{

		// Removes everything that simulates, collides or plays sound, leaving renderers and
		// transforms that playback places directly. Each Destroy takes effect at the end of the
		// frame.
		GameObject buggy = _buggySetup._buggy.gameObject;
		
		WheelCollider[] colliders = buggy.GetComponentsInChildren<WheelCollider>();
		foreach ( WheelCollider collider in colliders )
		{
			// Destroys the whole GameObject of each WheelCollider, children included, so wheel
			// transforms in _buggySetup must not sit under those objects.
			GameObject.Destroy( collider.gameObject );
		}
		Rigidbody[] rigids = buggy.GetComponentsInChildren<Rigidbody>();
		foreach ( Rigidbody rigid in rigids )
		{
			GameObject.Destroy( rigid );
		}
		Car[] car = buggy.GetComponentsInChildren<Car>();
		foreach ( Car c in car )
		{
			GameObject.Destroy( c );
		}
		CarSimple[] cs = buggy.GetComponentsInChildren<CarSimple>();
		foreach ( CarSimple ccs in cs )
		{
			GameObject.Destroy( ccs );
		}
		SoundController[] scs = buggy.GetComponentsInChildren<SoundController>();
		foreach ( SoundController ss in scs )
		{
			GameObject.Destroy( ss );
		}
		Buggy[] buggys = buggy.GetComponentsInChildren<Buggy>();
		foreach ( Buggy b in buggys )
		{
			GameObject.Destroy( b );
		}
		AudioSource[] audioSources = buggy.GetComponentsInChildren<AudioSource>();
		foreach ( AudioSource src in audioSources ) 
		{
			GameObject.Destroy( src );
		}
		Collider[] buggyColliders = buggy.GetComponentsInChildren<Collider>();
		foreach ( Collider buggyCollider in buggyColliders ) 
		{
			GameObject.Destroy( buggyCollider );
		}
	}
}
