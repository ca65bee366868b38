/*
 * Samples the player buggy's body and wheel poses at a fixed rate into a GhostRecord and turns
 * them into an XML string on request. The same delegate state machine as the player runs from
 * FixedUpdate. Init waits for the factory's buggy and then idles, OnRecord starts sampling, OnStop
 * idles and OnSave writes the string. OnReset clears the frames and waits for the buggy again.
 */
using System.Xml.Serialization;
using UnityEngine;

public class GhostRecorder : MonoBehaviour 
{
	/// <summary>
	/// Samples per second; 10 gives an interval of 0.1 s.
	/// </summary>
	public int				_samplingRate;
	public	GhostBuggySetup	_buggySetup;
	
	private float			_samplingDt;
	private float			_countDown;
	
	private GhostRecord			_record;
	private GhostFrame			_currentFrame;
	/// <summary>
	/// Holds the last Save result; it stays empty until OnSave runs.
	/// </summary>
	private string				_strRecord;
	
	private FSMState				_stateCurrent;
	private FSMState				_stateExit;
	
	// Use this for initialization
	void Start () 
	{
		// Computed only once, so later changes to _samplingRate have no effect.
		_samplingDt = 1.0f/_samplingRate;
		_stateCurrent = new FSMState(this.InitEnter);
		_stateExit = null;
		_record = new GhostRecord();
		_strRecord = string.Empty;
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
	
	void OnDisable() 
	{
	}
	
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
	
	public void OnRecord()
	{
		ChangeStateTo( new FSMState(this.RecordEnter) );
	}
	
	public void OnStop()
	{
		ChangeStateTo( new FSMState(this.IdleEnter) );
	}
	
	public void OnSave()
	{
		ChangeStateTo( new FSMState(this.SaveEnter) );
		// Entered at once: the race reads the string in its next Update, which can come before the next fixed step.
		_stateCurrent();
	}
	
	public void OnReset()
	{
		ChangeStateTo( new FSMState(this.InitEnter) );
	}
    ////////////////////////////////////////////////////
	public void InitEnter()
	{
		// Clears the same list instance that GetGhostRecord hands out.
		_record._frameList.Clear();
		_stateCurrent = new FSMState(this.InitUpdate);
		_stateExit = new FSMState(this.InitExit);
	}
	public void InitUpdate()
	{
		if ( IsBuggyReady() == true )
		{
			ChangeStateTo( new FSMState(this.IdleEnter) );
		}
	}
	public void InitExit()
	{
	}
	
	// IDLE STATE //////////////////////////////////////
	public void IdleEnter()
	{		
		_stateCurrent = new FSMState(this.IdleUpdate);
		_stateExit = new FSMState(this.IdleExit);
	}
	public void IdleUpdate()
	{
		
	}
	public void IdleExit()
	{
	}
	
	// RECORD STATE //////////////////////////////////////
	public void RecordEnter()
	{
		// The first sample is taken one interval after recording starts.
		_countDown = _samplingDt;
		
		_stateCurrent = new FSMState(this.RecordUpdate);
		_stateExit = new FSMState(this.RecordExit);
	}
	public void RecordUpdate()
	{
		// The step that samples does not also subtract deltaTime, so samples arrive at least one
		// fixed step late. At 0.1 s with 0.02 s steps, they come about every 0.12 s.
		if ( _countDown <= 0.0f )
		{
			_currentFrame = new GhostFrame();
			// Real time since startup, unaffected by time scale; GhostPlayer only uses differences
			// between frame times, so the absolute value does not matter.
			_currentFrame.t = Time.realtimeSinceStartup;
			_currentFrame.b._position = _buggySetup._buggy.position;
			_currentFrame.b._rotation = _buggySetup._buggy.rotation;
			_currentFrame.fl._position = _buggySetup._wheelFrontLeft.position;
			_currentFrame.fl._rotation = _buggySetup._wheelFrontLeft.rotation;
			_currentFrame.fr._position = _buggySetup._wheelFrontRight.position;
			_currentFrame.fr._rotation = _buggySetup._wheelFrontRight.rotation;
			_currentFrame.bl._position = _buggySetup._wheelBackLeft.position;
			_currentFrame.bl._rotation = _buggySetup._wheelBackLeft.rotation;
			_currentFrame.br._position = _buggySetup._wheelBackRight.position;
			_currentFrame.br._rotation = _buggySetup._wheelBackRight.rotation;
			_record._frameList.Add( _currentFrame );
			
			_countDown = _samplingDt;
		}
		else
		{
			_countDown -= Time.deltaTime;
		}
	}
	public void RecordExit()
	{
	}
	
	// SAVE STATE //////////////////////////////////////
	public void SaveEnter()
	{
		// Serializes every frame recorded so far; sampling ends because the state is now Save.
		_strRecord = _record.Save();
		
		_stateCurrent = new FSMState(this.SaveUpdate);
		_stateExit = new FSMState(this.SaveExit);
	}
	public void SaveUpdate()
	{}
	public void SaveExit()
	{}
	
	
	public void GetGhostRecord( ref GhostRecord record )
	{
		// Hands out the live record rather than a copy, so later recording or a reset changes what
		// the caller holds.
		record = _record;
	}
	
	public string GetStringGhostRecord()
	{
		return _strRecord;
	}
	
////////////	
	bool IsBuggyReady() 
	{
		GameObject buggy = BuggyFactory2.GetBuggy();
		if ( buggy != null )
		{
			Car car = buggy.GetComponent<Car>();
			if ( car != null )
			{
				// Keeps the live buggy's transforms, which RecordUpdate samples.
				_buggySetup = car.GetGhostData();
				
				return true;
			}
		}
	
		return false;
	}
}
