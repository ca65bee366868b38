/*
 * Drives the in-race HUD, the pause menu and the end menu of a time-trial race. Public On...
 * handlers, called from outside or from button clicks wired in Start, swap the per-frame state
 * delegate through ChangeStateTo, which first runs the previous state's exit, mostly
 * HideAllWidget. Each Enter method shows its widgets and installs its own Update and Exit
 * delegates. Outgoing events let other components react to pause, resume, retry, respawn and
 * leaving. Warning and wrong-direction overlays are shown on demand and hidden by RaceUpdate a
 * frame later unless shown again.
 */
using UnityEngine;

public class GuiTimeTrial : GuiScreen
{
	#region Variable Declaration
	
	
	public WidgetLabel 	_countDownWidget;
	public WidgetLabel 	_chronoWidget;
	public WidgetLabel 	_chronoWidgetRace;
	public WidgetLabel 	_chronoWidgetBest;
	public WidgetButton _btnPause;
	public WidgetButton _btnResume;
	public WidgetButton _btnRetry;
	public WidgetButton _btnReverseCar;
	public WidgetButton _btnRespawn;
	public WidgetButton _btnHome;
	public WidgetBar 	_boostBar;
	public WidgetLabel 	_speedWidget;
	public WidgetLabel 	_chronoEndWidget;
	public GuiWidget 	_warningWidget;
	public GuiWidget 	_sensWidget;
	public WidgetLabel _tourWidget;
	public GuiWidget _BackgroundInGameWidget;
	
	private FSMState _stateExit;
	
	public event BaseEvent evtPause;
	public event BaseEvent evtResume;
	public event BaseEvent evtRetry;
	public event BaseEvent evtRespawn;
	public event BaseEvent evtDelete;
	
	/// <summary>
	/// Last boost value read from BoostManager, refreshed every race frame.
	/// </summary>
	private float _progressTmp;
	
	#region Varaiable male boost fill
	/// <summary>
	/// Set by ShowWrongDirection and consumed by RaceUpdate, so the overlay stays up only while it
	/// is requested again each frame.
	/// </summary>
	private bool	_wrongDirectionIsDisplay;
	
	private bool	_warningIsDisplay;
	/// <summary>
	/// True for a fresh start, so RaceEnter resets the chrono, speed and lap labels; OnResume
	/// clears it so those running values are kept.
	/// </summary>
	private bool 	_isStart;
	
	#endregion
	
	#endregion
	
	#region Event Handler
	public void OnStartCountDown()
	{
		ChangeStateTo(new FSMState(CountdownEnter));
	}
	
	public void OnEndCountDown()
	{
		ChangeStateTo(null);
	}
	
	public void OnStartRace()
	{
		_isStart = true;
		ChangeStateTo(new FSMState(RaceEnter));
	}
	
	public void OnEndRace()
	{
	}
	
	public void OnPostRace()
	{
		ChangeStateTo(new FSMState(MenuEndEnter));
	}
	
	public void OnLapCompleted(float f)
	{
	}
	
	public void OnPause()
	{
		HideAllWidget();
		ChangeStateTo(new FSMState(PauseEnter));
		SendEvent(evtPause);
	}
	
	public void OnResume()
	{
		// Resuming reuses RaceEnter; clearing _isStart keeps InitGui from zeroing the displayed
		// chrono and speed.
		_isStart = false ;
		ChangeStateTo(new FSMState(RaceEnter));
		SendEvent(evtResume);
	}
	
	public void OnRetry()
	{
		// Runs the current state's exit and stops the machine; clearing _stateExit keeps a later
		// ChangeStateTo from running that exit again.
		ChangeStateTo(null);
		_stateExit = null;
		SendEvent(evtRetry);
	
	}
	
	public void OnRespawn()
	{
		SendEvent(evtRespawn);
		// The respawn event goes out first, then the HUD comes back exactly as on resume.
		OnResume();
	}
	
	public void GoHome()
	{
		Application.LoadLevel("1bis_lien");
		
		ChangeStateTo(null);
		_stateExit = null;
		
		SendEvent(evtDelete);
	}
	
	#endregion
	
	protected override void Start()
	{
		base.Start();
				
		// Fires evtUiReady so each widget on this object instantiates its slide under the panel;
		// every widget access below depends on that having happened.
		base.SendReady();
		
		_progressTmp = BoostManager.getBoostValue();
		_isStart = true;

		
		// Buttons route to the same public handlers that other code can call directly.
		_btnPause.evtClick += this.OnPause;
		_btnResume.evtClick += this.OnResume;
		_btnRetry.evtClick += this.OnRetry;
		_btnRespawn.evtClick += this.OnRespawn;
		_btnHome.evtClick += this.GoHome;
		
		
		// Scales the reverse button with screen height against a 720-pixel design: 63 at 720 high,
		// 94.5 at 1080 high.
		_btnReverseCar._uniformScale = Screen.height * 63f / 720f;
		
		// GetParent returns the widget's own instantiated slide transform, so this scales the
		// background instance itself.
		Transform backgroundInGame = _BackgroundInGameWidget.GetParent();
		backgroundInGame.localScale = Vector3.one * (2048);
		
		HideAllWidget();
		
		// No state runs until OnStartCountDown or OnStartRace is called.
		_stateCurrent = null;
	}
	
	public void HideAllWidget()
	{
		_countDownWidget.Hide();
		_chronoWidget.Hide();
		_chronoWidgetRace.Hide();
		_chronoWidgetBest.Hide();
		_btnPause.Hide();
		_btnResume.Hide();
		_btnRetry.Hide();
		_btnRespawn.Hide();
		_boostBar.Hide();
		_speedWidget.Hide();
		_chronoEndWidget.Hide();
		_warningWidget.Hide();
		_sensWidget.Hide();
		_btnReverseCar.Hide();
		_tourWidget.Hide();
		_btnHome.Hide();
		_BackgroundInGameWidget.Hide();
	}
	
	#region FSM Methods
	/// <summary>
	/// A null next state is accepted here and halts per-frame updates.
	/// </summary>
	private void ChangeStateTo(FSMState nextState)
	{
		if(_stateExit != null)
			_stateExit();

		_stateCurrent = nextState;
	}
	
	private void SendEvent(BaseEvent evt)
	{
		if(evt!=null)
			evt();
	}
	#endregion

	#region State Enter - Update - Exit

	/// == State == COUNTDOWN ==

	void CountdownEnter()
	{
		_countDownWidget.Show();

		_stateCurrent = new FSMState(CountdownUpdate);
		_stateExit = new FSMState(CountdownExit);
	}
	
	void CountdownUpdate()
	{
		
	}
	
	void CountdownExit()
	{
		HideAllWidget();
	}

	
	/// == State == RACE ==
	
	void RaceEnter()
	{
		Debug.Log("RaceEnter");
		
		_chronoWidget.Show();
		_chronoWidgetRace.Show();
		_chronoWidgetBest.Show();
		_btnPause.Show();
		_boostBar.Show();
		_speedWidget.Show();
		// In GuiWidget, ShowIOS just calls Show; a subclass may override it.
		_btnReverseCar.ShowIOS();
		_tourWidget.Show();
		
		
		
		
		if (_isStart)InitGui();
	
		_stateCurrent = new FSMState(RaceUpdate);
		_stateExit = new FSMState(RaceExit);
	}
	
	
	private	void InitGui()
	{
		_chronoWidget.Text = ToolBox.FormatSecondToChrono(0f);
		_chronoWidgetRace.Text = ToolBox.FormatSecondToChrono(0f);
		_speedWidget.Text = ToolBox.FormatMeterPerSecToKilometerPerHour(0f);
		// setText changes every child UILabel whose name matches, first the one named "12", then
		// the one named "Tour".
		_tourWidget.setText("12","1/1");
		_tourWidget.setText("Tour",ToolBox.FormatNumberTour(1,RaceTimeTrial._lapCount));
	}
	
	void RaceUpdate()
	{
		_progressTmp = BoostManager.getBoostValue();
		_boostBar.SetRelativeProgress(_progressTmp);
		
		// Two-frame handshake: a flag set since the last frame keeps the overlay for this frame
		// and is cleared, and with no new call the overlay is hidden on the next frame.
		if (!_wrongDirectionIsDisplay)
			_sensWidget.Hide();
		else
			_wrongDirectionIsDisplay = false;
		
		if(!_warningIsDisplay)
			_warningWidget.Hide();
		else
			_warningIsDisplay = false;
	}
	
	void RaceExit()
	{	
		HideAllWidget();
	}
	
	/// == State == PAUSE ==
	
	void PauseEnter()
	{
		HideAllWidget();
		
		_btnResume.Show();
		_btnRetry.Show();
		_btnRespawn.Show();
		_btnHome.Show();
		_BackgroundInGameWidget.Show();
		
		_stateCurrent = new FSMState(PauseUpdate);
		_stateExit = new FSMState(PauseExit);
	}
	
	void PauseUpdate()
	{
		
	}
	
	void PauseExit()
	{
		HideAllWidget();
	}

	
	/// == State == END ==

	void MenuEndEnter()
	{
		HideAllWidget();
		
		_chronoEndWidget.Show();
		_btnRetry.Show();
		_btnHome.Show();
		_BackgroundInGameWidget.Show();
		
		_stateCurrent = new FSMState(MenuEndUpdate);
		_stateExit = new FSMState(MenuEndExit);
	}
	
	void MenuEndUpdate()
	{
		
	}
	
	void MenuEndExit()
	{
		HideAllWidget();
	}

	#endregion

	#region Used to call Display to trigger for NGUI Event

	/// <summary>
	/// Does nothing while the general warning is up, so the warning takes priority over the
	/// wrong-direction overlay.
	/// </summary>
	public void ShowWrongDirection()
	{
		if (!_warningIsDisplay){
				_wrongDirectionIsDisplay = true;
				_sensWidget.Show();
		}
	}
	
	public void Warning()
	{
		_warningIsDisplay = true;
		_warningWidget.Show();
	}
	
	public void LapChrono(float ChronoLap)
	{
		_chronoWidgetRace.Text =  "" + ToolBox.FormatSecondToChrono(ChronoLap) +"";
	}
	public void LapBestChrono(float bestChronoLap)
	{
		_chronoWidgetBest.Text =  "" + ToolBox.FormatSecondToChrono(bestChronoLap) +"";
		
	}
	#endregion
		
}
