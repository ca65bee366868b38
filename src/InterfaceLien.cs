/*
 * Runs the link screen through Init and Update states ticked from Update, one state method per
 * frame. The GUI's Play is wired to a scene load, and the rest of the machine only raises its
 * stage events.
 */
using UnityEngine;

public class InterfaceLien : MonoBehaviour 
{
	public event BaseEvent	evtInitStart;
	public event BaseEvent	evtInitEnd;
	public event BaseEvent	evtUpdateStart;
	public event BaseEvent	evtUpdateEnd;
	
	private FSMState 	_stateCurrent = null;
	private FSMState 	_stateExit = null;
	
	public GuiLien 				_gui;
	
	public void OnPlay()
	{
		Debug.Log("onPlay");
		
		Application.LoadLevel("2_buggy");
	}
	
	// Use this for initialization
	void Start () 
	{
		_stateCurrent = new FSMState(InitEnter);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Enter methods swap _stateCurrent themselves without an exit call; only ChangeStateTo
		// runs the stored exit first.
		if (_stateCurrent != null) _stateCurrent();
	}
	
	void ChangeStateTo(FSMState nextState)
	{
		if (nextState != null)
		{
			if (_stateExit != null) _stateExit();
			_stateCurrent = nextState;
		}
	}
	
	void SendEvent(BaseEvent evt)
	{
		if (evt != null) evt();
	}
	
	void InitEnter()
	{
		Debug.Log("InitEnter");
		SendEvent(evtInitStart);
		
		_gui.evtPlay += OnPlay;
		
		_stateCurrent	= new FSMState(InitUpdate);
		// InitExit is the exit that ChangeStateTo runs when InitUpdate moves on next frame.
		_stateExit 		= new FSMState(InitExit);
	}
	void InitUpdate()
	{
		ChangeStateTo(new FSMState(UpdateEnter));
	}
	void InitExit()
	{
		SendEvent(evtInitEnd);
	}
	
	void UpdateEnter()
	{
		Debug.Log("UpdateEnter");
		SendEvent(evtUpdateStart);
		
		_stateCurrent	= new FSMState(UpUpdate);
		_stateExit = new FSMState(UpdateExit);
	}
	void UpUpdate()
	{
	}
	void UpdateExit()
	{
		SendEvent(evtUpdateEnd);
	}
}
