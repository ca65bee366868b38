/*
 * Drives the instruction screen with a per-frame state machine that idles in an empty UpUpdate
 * after one Init frame, raising its events at each stage. Play and Back are wired to the GUI on
 * the first frame, and each loads a scene.
 */
using UnityEngine;

public class InterfaceInstruction : MonoBehaviour 
{
	public event BaseEvent	evtInitStart;
	public event BaseEvent	evtInitEnd;
	public event BaseEvent	evtUpdateStart;
	public event BaseEvent	evtUpdateEnd;
	
	private FSMState 	_stateCurrent 				= null;
	private FSMState 	_stateExit 					= null;
	
	public 	GuiInstruction 				_gui;
	
	public void OnPlay()
	{
		Debug.Log("onPlay");
		// Each handler unsubscribes itself before loading, so a repeated GUI event does not reach
		// it again on this component.
		_gui.evtPlay -= OnPlay;
		
		Application.LoadLevel("loaderIOS");
	}
	public void OnBack()
	{
		Debug.Log("onBack");
		_gui.evtBack -= OnBack;
		
		Application.LoadLevel("3_race");
	}
	
	// Use this for initialization
	void Start () 
	{
		_stateCurrent = new FSMState(InitEnter);
	}
	
	// Update is called once per frame
	void Update () 
	{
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
		
		_gui.evtPlay 		+= OnPlay;
		_gui.evtBack 		+= OnBack;
		
		_stateCurrent	= new FSMState(InitUpdate);
		_stateExit 		= new FSMState(InitExit);
	}
	void InitUpdate()
	{
		// ChangeStateTo runs InitExit here, raising evtInitEnd before UpdateEnter raises
		// evtUpdateStart on the next frame.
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
