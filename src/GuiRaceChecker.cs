/*
 * Shows a background and a loading bar, then hides both once the bar reports full progress.
 * GuiScreen's Update calls whatever delegate is in _stateCurrent each frame. Start seeds it with
 * InitEnter, which moves through InitUpdate to LoadEnter. LoadUpdate then polls
 * _loadingBar._progress until it reaches 1 and clears the state, so nothing more runs.
 */
using UnityEngine;

public class GuiRaceChecker : GuiScreen 
{
   #region
	public GuiWidget 			_background;
	public WidgetBar 			_loadingBar;
	
   #endregion
	
	private FSMState _stateExit;
	
	protected override void Start()
	{
		base.Start();
		
		base.SendReady();
		
		HideAllWidget();
	
		_stateCurrent = new FSMState(InitEnter);		
		_stateExit = null;		
				
	}
	
	public void HideAllWidget()
	{
		_background.Hide();
		_loadingBar.Hide();
	}
	
	#region FSM Methods
	private void ChangeStateTo(FSMState nextState)
	{
		// The exit delegate of the state being left runs before the swap; a null next state stops
		// the per-frame machine.
		if(_stateExit != null)
			_stateExit();
		_stateCurrent = nextState;
	}
	
	private void SendEvent(BaseEvent evt)
	{
		if(evt != null)
			evt();
	}
	#endregion
	
	private void InitEnter()
	{
		_stateCurrent = new FSMState(InitUpdate);	
		_stateExit = new FSMState(InitExit);	
	}

	private void InitUpdate()
	{
		ChangeStateTo(new FSMState(LoadEnter));
	}

	private void InitExit()
	{

		
	}
	
	private void LoadEnter()
	{
		_loadingBar.Show ();
		_background.Show ();
		
		
		_stateCurrent = new FSMState(LoadUpdate);
		_stateExit = new FSMState(LoadExit);
	}

	private void LoadUpdate()
	{
		// With SetRelativeProgress clamping to 0..1, any request of 1 or more lands here, and the
		// branch runs once because the state is cleared inside it.
		if(_loadingBar._progress >= 1f)
		{
			Debug.Log("foo - Loading Ok");
			
			HideAllWidget();
			
			ChangeStateTo(null);			
		}
	}

	private void LoadExit(){}
}
