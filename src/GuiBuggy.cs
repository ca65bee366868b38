/*
 * Buggy selection screen. Start wires the Prev, Next, OK and Back buttons to handlers that switch
 * a delegate state machine and then raise the matching event for listeners. ChangeStateTo runs the
 * stored exit handler before installing the next state, and each Enter method replaces itself with
 * its Update and Exit delegates. Prev and Next loop back to Init after one update, where the arrow
 * buttons keep pulsing between ArrowMinScale and ArrowMaxScale.
 */
using UnityEngine;

using BaseCallBack = BaseEvent;

public class GuiBuggy : GuiScreen {

	#region Callbacks_Events

	public event BaseCallBack evtOK;
	
	public event BaseCallBack evtPrev;
	
	public event BaseCallBack evtNext;
	
	public event BaseCallBack evtBack;
	
	public void OnOK () {
		
		Debug.Log ("GuiBuggy - OnOK");
		ChangeStateTo (new FSMState (OKEnter));
		SendEvent (evtOK);
		
	}
	
	public void OnPrev () {
		
		Debug.Log ("GuiBuggy - OnPrev");
		ChangeStateTo (new FSMState (PrevEnter));
		SendEvent (evtPrev);
		
	}
	
	public void OnNext () {
		
		Debug.Log ("GuiBuggy - OnNext");
		ChangeStateTo (new FSMState (NextEnter));
		SendEvent (evtNext);
		
	}
	
	public void OnBack () {
		
		Debug.Log ("GuiBuggy - OnBack");
		ChangeStateTo (new FSMState (BackEnter));
		SendEvent (evtBack);
		
	}
	
	#endregion
	
	#region Variables

	public WidgetButton _buttonPrev;
	public WidgetButton _buttonNext;
	public WidgetButton _buttonOK;
	public WidgetButton _buttonBack;
	public WidgetMenuBanniere _banniere;
	
	public float ArrowMaxScale = 1.1f;
	public float ArrowMinScale = 0.9f;
  
	FSMState _stateExit;
	
	/// <summary>
	/// True while the arrow pulse is growing toward ArrowMaxScale; Start begins it growing.
	/// </summary>
	private bool grow;
	#endregion

	#region Methods_GuiScreen

	protected override void Start () {
		
		base.Start ();
		
		base.SendReady (); //send event to widget slide UIReady()
		
		_buttonPrev.evtClick += OnPrev;
		_buttonNext.evtClick += OnNext;
		_buttonOK.evtClick += OnOK;
		_buttonBack.evtClick += OnBack;
		grow =true;
		
		// Widgets start hidden; InitEnter shows them once the state machine runs it.
		HideAllWidget ();
		
		_stateCurrent = new FSMState (InitEnter);
		
	}
	
	#endregion


	#region Methods_StateMachine

	void InitEnter () {
		
		_buttonPrev.Show ();
		_buttonNext.Show ();
		_buttonOK.Show ();
		_buttonBack.Show ();
		_banniere.Show();
		// Marks the ButtonBuggy tab on the banner and unchecks the others.
		_banniere.active("ButtonBuggy");
	    _stateCurrent = new FSMState (InitUpdate);
		_stateExit = new FSMState (InitExit);
		
	}
	
	void InitUpdate () {
		
		
		ArrowScale();
	}
	
	void InitExit () {
		
	}
	
	void OKEnter () {

		_stateCurrent = new FSMState (OKUpdate);
		_stateExit = new FSMState (OKExit);
		
	}
	
	void OKUpdate () {
		
	}
	
	void OKExit () {
		
		// Runs only when a later transition leaves the OK state.
		HideAllWidget ();
		
	}

	void BackEnter () {
		
		_stateCurrent = new FSMState (BackUpdate);
		_stateExit = new FSMState (BackExit);
		
	}
	
	void BackUpdate () {
		
	}
	
	void BackExit () {
		
		HideAllWidget ();
		
	}
	
	void PrevEnter () {
		
		_stateCurrent = new FSMState (PrevUpdate);
		_stateExit = new FSMState (PrevExit);
		
	}
	
	void PrevUpdate () {
		
		// Returns to Init after one pass, so the buttons are shown and pulsing again.
		ChangeStateTo (new FSMState (InitEnter));
		
	}
	
	void PrevExit () {
		
	}
	
	void NextEnter () {

		_stateCurrent = new FSMState (NextUpdate);
		_stateExit = new FSMState (NextExit);
		
	}
	
	void NextUpdate () {
		ChangeStateTo (new FSMState (InitEnter));
		
	}
	
	void NextExit () {

	}

	#endregion
	
	#region Methods_Widgets
	
	public void HideAllWidget () {
		
		_buttonPrev.Hide ();
		_buttonNext.Hide ();
		_buttonOK.Hide ();
		_buttonBack.Hide ();
		
	}

	#endregion

	#region Methods_StateMachine

	void ChangeStateTo (FSMState nextState) {
		
		// The exit handler of the current state runs before the switch.
		if (_stateExit != null) _stateExit ();
		_stateCurrent = nextState;
		
	}
	
	void SendEvent (BaseCallBack evt) {
		
		// A null event means no subscriber, so nothing is raised.
		if (evt != null) evt ();
		
	}

	public void ArrowScale()
	{
		// Only _buttonNext's scale decides the direction, and _buttonPrev follows by the same 0.01
		// steps. The call that reaches a bound flips the direction without stepping.
		if(_buttonNext._uniformScale >= ArrowMaxScale  && grow)
		{

			grow =false ;
		}
		else if(_buttonNext._uniformScale <= ArrowMinScale  && !grow)
		{

			grow =true ;
		}
		else if(grow)
		{

			_buttonNext._uniformScale +=0.01f;
			_buttonPrev._uniformScale +=0.01f;
		}
		else if(!grow)
		{

			_buttonNext._uniformScale -=0.01f;
			_buttonPrev._uniformScale -=0.01f;
		}
		_buttonNext.updateScale();
		_buttonPrev.updateScale();
	}
	#endregion
}
