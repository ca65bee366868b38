/*
 * Runs the accessory screen as a state machine ticked from Update. Start queues InitEnter, which
 * raises evtInitStart, wires the GUI buttons and sets InitUpdate. A frame later ChangeStateTo
 * fires evtInitEnd, and UpdateEnter leaves UpUpdate polling the shared input script each frame. A
 * finished horizontal swipe steps the buggy back or forward, and OK and Back load another scene.
 */
using UnityEngine;

public class InterfaceAccessoire : MonoBehaviour 
{
	public event BaseEvent	evtInitStart;
	public event BaseEvent	evtInitEnd;
	public event BaseEvent	evtUpdateStart;
	public event BaseEvent	evtUpdateEnd;
	
	private FSMState 	_stateCurrent = null;
	private FSMState 	_stateExit = null;
	
	public GuiAccessoire 				_gui;
	public BuggyRotateAccessoire 		_buggy;
	public InputManagerInterfaceBuggy	_inputManagerScript;
	
	public void OnOK()
	{
		Debug.Log("onOK");
		
		Application.LoadLevel("3_race");
	}
	public void OnBack()
	{
		Debug.Log("onBack");
		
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
		if (_stateCurrent != null) _stateCurrent();
	}
	
	void ChangeStateTo(FSMState nextState)
	{
		// A null target is ignored, keeping both the current state and its exit callback.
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
		
		_gui.evtOK 		+= OnOK;
		_gui.evtBack 	+= OnBack;
		_gui.evtPrev	+= _buggy.PrevBuggy;
		_gui.evtNext	+= _buggy.NextBuggy;
		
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
		// Acts only once the touch has ended, then clears all three input fields so one swipe
		// steps the buggy once; right maps to PrevBuggy.
		if (_inputManagerScript._inputMobile == "right" && _inputManagerScript._onTouchEnd)
		{
			_inputManagerScript._inputMobile 	=  string.Empty;
			_inputManagerScript._onTouchEnd 	= false;
			_inputManagerScript._valueInput		= 0;
			
			_buggy.PrevBuggy();
		}
		else if (_inputManagerScript._inputMobile == "left" && _inputManagerScript._onTouchEnd)
		{
			_inputManagerScript._inputMobile 	=  string.Empty;
			_inputManagerScript._onTouchEnd 	= false;
			_inputManagerScript._valueInput		= 0;
			
			_buggy.NextBuggy();
		}
	}
	void UpdateExit()
	{
		SendEvent(evtUpdateEnd);
	}
}
