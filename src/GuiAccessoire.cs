/*
 * Accessory selection screen. Four buttons wired in Start raise evtOK, evtPrev, evtNext or evtBack
 * for listeners, and a small delegate state machine tracks the screen. _stateCurrent holds the
 * state to run, and _stateExit holds the handler that ChangeStateTo calls when leaving it; each
 * Enter method installs its matching Update and Exit delegates. Prev and Next pass through one
 * update and then return to Init, which shows the widgets again and pulses the arrow buttons.
 */
using UnityEngine;

using BaseCallBack = BaseEvent;

public class GuiAccessoire : GuiScreen {

	#region Callbacks_Events

	public event BaseCallBack evtOK;
	
	public event BaseCallBack evtPrev;
	
	public event BaseCallBack evtNext;
	
	public event BaseCallBack evtBack;
	
	public void OnOKAccessoire () {
		
		Debug.Log ("GuiAccessoire - OnOK");
		// The state changes before the event is raised, so listeners already see the OK state.
		ChangeStateTo (new FSMState (OKEnter));
		SendEvent (evtOK);
		
	}
	
	public void OnPrevAccessoire () {
		
		Debug.Log ("GuiAccessoire - OnPrev");
		ChangeStateTo (new FSMState (PrevEnter));
		SendEvent (evtPrev);
		
	}
	
	public void OnNextAccessoire () {
		
		Debug.Log ("GuiAccessoire - OnNext");
		ChangeStateTo (new FSMState (NextEnter));
		SendEvent (evtNext);
		
	}
	
	public void OnBackAccessoire () {
		
		Debug.Log ("GuiAccessoire - OnBack");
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
	/// Direction of the arrow pulse: true while the arrows grow toward ArrowMaxScale.
	/// </summary>
	private bool grow;
	#endregion

	#region Methods_GuiScreen

	protected override void Start () {
		
		base.Start ();
		
		base.SendReady (); //send event to widget slide UIReady()
		
		_buttonPrev.evtClick += OnPrevAccessoire;
		_buttonNext.evtClick += OnNextAccessoire;
		_buttonOK.evtClick += OnOKAccessoire;
		_buttonBack.evtClick += OnBackAccessoire;
		
		grow =true ;
		
		// Widgets start hidden; InitEnter shows them when the state machine first runs it.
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
		// Checks the ButtonAccessoire entry of the banner and unchecks the others; the name must
		// match a checkbox under the banner.
		_banniere.active("ButtonAccessoire");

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
		
		// Runs only when a later ChangeStateTo leaves the OK state, not on entering it.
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
		
		// After one pass it returns to Init, whose Enter shows the buttons again and restarts the
		// arrow pulse.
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
		
		// The exit handler of the state being left runs before the new state is stored.
		if (_stateExit != null) _stateExit ();
		_stateCurrent = nextState;
		
	}
	
	void SendEvent (BaseCallBack evt) {
		
		// An event with no subscribers is null, hence the check.
		if (evt != null) evt ();
		
	}

	public void ArrowScale()
	{
		// Only _buttonNext's scale is tested, and _buttonPrev gets the same steps. On the call
		// that crosses a bound only the direction flips, so from 1.0 the scale grows 0.01 per call
		// to about 1.1, then shrinks to about 0.9, and repeats.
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
