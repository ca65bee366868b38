/*
 * Loading screen with a title, a loading bar and a buggy loader widget, and no buttons or events.
 * Start hides the widgets and queues InitEnter, which shows all three. If the Play state is
 * entered, leaving it hides them.
 */
using UnityEngine;

public class GuiLoaderIos : GuiScreen {
	
	#region Variables
	
	public GuiWidget _title;
	public WidgetBar  _loadingBar;
	public GuiWidget      _buggyLoader;
	
	FSMState _stateExit;
	
	#endregion
	
	#region Methods_GuiScreen
	
	protected override void Start () {
		
		base.Start ();

		base.SendReady (); //send event to widget slide UIReady()
		
		HideAllWidget ();
		
		_stateCurrent = new FSMState (InitEnter);
		
	}
	
	#endregion
	
	
	#region Methods_StateMachine
	
	void InitEnter () {
		
		_title.Show ();
		_loadingBar.Show();
		_buggyLoader.Show();
		
		_stateCurrent = new FSMState (InitUpdate);
		// Leaving Init runs the empty InitExit, so the widgets stay visible.
		_stateExit = new FSMState (InitExit);
		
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
		
		HideAllWidget ();
		
	}
	
	#endregion
	
	#region Methods_Widgets
	
	public void HideAllWidget () {
		_title.Hide ();
		_loadingBar.Hide();
		_buggyLoader.Hide();
		
	}
    		
	#endregion
	
	#region Methods_StateMachine
	
	void ChangeStateTo (FSMState nextState) {
		
		// The exit handler of the current state runs before the switch.
		if (_stateExit != null) _stateExit ();
		_stateCurrent = nextState;
		
	}
	
	void SendEvent (BaseEvent evt) {
		
		if (evt != null) evt ();
		
	}
	
	#endregion
}
