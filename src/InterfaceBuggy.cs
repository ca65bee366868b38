/*
 * Drives the buggy selection screen with the same per-frame state machine as the other Interface
 * screens. Init raises its events and hooks the GUI's OK, Back, Prev and Next to scene loads and
 * to the buggy's slides, then after one frame hands over to UpUpdate. UpUpdate turns a completed
 * horizontal swipe from the shared input script into one SlideRight or SlideLeft call.
 */
using UnityEngine;

public class InterfaceBuggy : MonoBehaviour 
{
	public event BaseEvent	evtInitStart;
	public event BaseEvent	evtInitEnd;
	public event BaseEvent	evtUpdateStart;
	public event BaseEvent	evtUpdateEnd;
	
	private FSMState 	_stateCurrent = null;
	private FSMState 	_stateExit = null;
	
	public GuiBuggy 			_gui;
	public BuggyRotate 			_buggy;
	public InputManagerInterfaceBuggy	_inputManagerScript;
	
	public void OnOK()
	{
		Debug.Log("onOK");
		
		Application.LoadLevel("2bis_accessoire");
	}
	public void OnBack()
	{
		Debug.Log("onBack");
		
		Application.LoadLevel("1bis_lien");
	}
	
	// Use this for initialization
	void Start () 
	{
		_stateCurrent = new FSMState(InitEnter);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each frame calls whichever state method was stored last; Enter methods replace it
		// directly without running an exit.
		if (_stateCurrent != null) _stateCurrent();
	}
	
	void ChangeStateTo(FSMState nextState)
	{
		if (nextState != null)
		{
			// The outgoing exit callback runs before the switch, so evtInitEnd fires before
			// evtUpdateStart.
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
		
		_gui.evtOK 		+= OnOK;
		_gui.evtBack 	+= OnBack;
		_gui.evtPrev	+= _buggy.SlideRight;
		_gui.evtNext	+= _buggy.SlideLeft;
		
		_stateCurrent	= new FSMState(InitUpdate);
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
		// Both checks must hold, so a swipe still in progress stays pending.
		if (_inputManagerScript._inputMobile == "right" && _inputManagerScript._onTouchEnd)
		{
			_inputManagerScript._inputMobile 	= string.Empty;
			_inputManagerScript._onTouchEnd 	= false;
			_inputManagerScript._valueInput		= 0;
			
			_buggy.SlideRight();
		}
		else if (_inputManagerScript._inputMobile == "left" && _inputManagerScript._onTouchEnd)
		{
			_inputManagerScript._inputMobile 	= string.Empty;
			_inputManagerScript._onTouchEnd 	= false;
			_inputManagerScript._valueInput		= 0;
			
			_buggy.SlideLeft();
		}
	}
	void UpdateExit()
	{
		SendEvent(evtUpdateEnd);
	}
}
