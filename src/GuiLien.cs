/*
 * Home screen showing a Play button, a title, the _lien widget and the banner. Start hides
 * everything and queues InitEnter, which shows the widgets and checks the ButtonHome tab. Play
 * switches to the Play state and raises evtPlay.
 */
using UnityEngine;

using BaseCallBack = BaseEvent;

public class GuiLien : GuiScreen {
	
	#region Callbacks_Events
	
	public event BaseCallBack evtPlay;
	
	public void OnPlay () {
		
		Debug.Log ("GuiLien - OnPlay");
		ChangeStateTo (new FSMState (PlayEnter));
		SendEvent (evtPlay);
		
	}
	
	#endregion
	
	#region Variables
	
	public WidgetButton _buttonPlay;
	public GuiWidget    _Title;
	public GuiWidget    _lien;
	public WidgetMenuBanniere _banniere;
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
		_lien.Show();
		_banniere.Show();
		// The name must match a checkbox under the banner.
		_banniere.active("ButtonHome");
		
		_stateCurrent = new FSMState (InitUpdate);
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
		
		HideAllWidget ();
		
	}
	
	#endregion
	
	#region Methods_Widgets
	
	public void HideAllWidget () {
		
		_buttonPlay.Hide ();
		_Title.Hide ();
	    _lien.Hide();
		// Unlike the other screens shown here, this one also hides the banner.
		_banniere.Hide();
	}
	
	#endregion
	
	#region Methods_StateMachine
	
	void ChangeStateTo (FSMState nextState) {
		
		// The exit handler of the current state runs before the next state is stored.
		if (_stateExit != null) _stateExit ();
		_stateCurrent = nextState;
		
	}
	
	void SendEvent (BaseCallBack evt) {
		
		if (evt != null) evt ();
		
	}
	
	#endregion
}
