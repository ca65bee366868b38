/*
 * Instruction screen with Play and Back buttons, the instruction widget and the menu banner. Play
 * moves the delegate state machine to its Play state and raises evtPlay. Back only raises evtBack
 * and leaves the state unchanged. OnDestroy removes the click handlers that Start added.
 */
using UnityEngine;

using BaseCallBack = BaseEvent;

public class GuiInstruction : GuiScreen {

	#region Callbacks_Events

	public event BaseCallBack evtPlay;
	public event BaseCallBack evtBack;

	public void OnPlay () {
		
		Debug.Log ("GuiInstruction - OnPlay");
		ChangeStateTo (new FSMState (PlayEnter));
		SendEvent (evtPlay);
		
	}
	

public void OnBack () {
		
		Debug.Log ("GuiInstruction - OnBack");
		// There is no state change here, so the widgets stay shown unless a listener acts.
		SendEvent (evtBack);
		
	}
	
	#endregion
	
	#region Variables

	public WidgetButton _buttonPlay;
	public WidgetButton _buttonBack;
	public GuiWidget    _instruction;
	public WidgetMenuBanniere _banniere;
	 
	FSMState _stateExit;
	
	#endregion

	#region Methods_GuiScreen

	protected override void Start () {
		
		base.Start ();
		
		base.SendReady (); //send event to widget slide UIReady()
		
		_buttonPlay.evtClick += OnPlay;
		_buttonBack.evtClick += OnBack;
		
		HideAllWidget ();
		
		_stateCurrent = new FSMState (InitEnter);
		
	}
	void OnDestroy() {
		Debug.Log ("GuiInstruction - OnDestroy");
		// Unsubscribing keeps the buttons from calling into this screen after it is destroyed.
		_buttonPlay.evtClick -= OnPlay;
		_buttonBack.evtClick -= OnBack;
	}
	#endregion


	#region Methods_StateMachine

	void InitEnter () {
		
		_buttonPlay.Show ();
		_buttonBack.Show ();
		_instruction.Show ();
		_banniere.Show();
		_banniere.active("ButtonInstruction");
		
		_stateCurrent = new FSMState (InitUpdate);
		// Leaving Init runs InitUpdate, which is empty, so nothing is hidden on the way out.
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
		// Runs when a later transition leaves Play; the banner is not hidden here.
		HideAllWidget ();
		
	}
	
	#endregion
	
	#region Methods_Widgets
	
	public void HideAllWidget () {
		
		_buttonPlay.Hide ();
		_buttonBack.Hide ();
		_instruction.Hide ();
		
	}

	#endregion

	#region Methods_StateMachine

	void ChangeStateTo (FSMState nextState) {
		
		// The exit handler of the current state runs before the switch.
		if (_stateExit != null) _stateExit ();
		_stateCurrent = nextState;
		
	}
	
	void SendEvent (BaseCallBack evt) {
		
		if (evt != null) evt ();
		
	}

	#endregion
}
