/*
 * Title screen with a single Play button. Start hides the widgets and queues InitEnter, which
 * shows the button and title. A click moves the screen to the Play state and raises evtPlay for
 * listeners.
 */
using UnityEngine;

using BaseCallBack = BaseEvent;

public class GuiIntro : GuiScreen {

	#region Callbacks_Events

	public event BaseCallBack evtPlay;

	public void OnPlay () {
		
		Debug.Log ("GuiIntro - OnPlay");
		ChangeStateTo (new FSMState (PlayEnter));
		// Raised after the state change; with no subscriber, SendEvent does nothing.
		SendEvent (evtPlay);
		
	}
	
	#endregion
	
	#region Variables

	public WidgetButton _buttonPlay;
	public GuiWidget    _Title;

	FSMState _stateExit;
	
	#endregion

	#region Methods_GuiScreen

	protected override void Start () {
		
		base.Start ();
		
		base.SendReady (); //send event to widget slide UIReady()
		
		_buttonPlay.evtClick += OnPlay;
		
		HideAllWidget ();
		
		_stateCurrent = new FSMState (InitEnter);
		
	}
	
	#endregion


	#region Methods_StateMachine

	void InitEnter () {

		_buttonPlay.Show ();
		_Title.Show();

		_stateCurrent = new FSMState (InitUpdate);
		// Leaving Init runs InitUpdate, which is empty.
		_stateExit = new FSMState (InitUpdate);
		
	}
	
	void InitUpdate () {
		
	}
	
	void InitExit () {
		
	}
	
	void PlayEnter () {
		
		_stateCurrent = new FSMState (PlayUpdate);
		_stateExit = new FSMState (PlayExit);
		
	}
	
	void PlayUpdate () {
		
	}
	
	void PlayExit () {
		
		// Runs when a later ChangeStateTo leaves Play, hiding both widgets.
		HideAllWidget ();
		
	}
	
	#endregion
	
	#region Methods_Widgets
	
	public void HideAllWidget () {
		
		_buttonPlay.Hide ();
		_Title.Hide ();
		
	}

	#endregion

	#region Methods_StateMachine

	void ChangeStateTo (FSMState nextState) {
		
		if (_stateExit != null) _stateExit ();
		_stateCurrent = nextState;
		
	}
	
	void SendEvent (BaseCallBack evt) {
		
		if (evt != null) evt ();
		
	}

	#endregion
}
