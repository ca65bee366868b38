/*
 * Runs one time-trial race as a state machine. Update calls the current state delegate.
 * ChangeStateTo runs the current exit delegate and then installs the next Enter delegate, which
 * runs on the following frame and sets its own update and exit delegates. The usual path is Init,
 * PreRace, Countdown, Race, EndRace, PostRace and MenuEnd, while GUI events lead into Reset, Pause
 * and Resume. Most side effects come from subscribers to the public events, which InitEnter wires
 * once, while the buggy's handlers are wired again after each reset. Game start and game end are
 * reported to a server, whose answers come back through receivedHandler.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceTimeTrial : MonoBehaviour 
{
    #region Members
    /// <summary>
    /// Laps needed to finish; RaceUpdate leaves the race once _countTurn equals this value.
    /// </summary>
    public static int           _lapCount = 3;

    /// <summary>
    /// Called every frame by Update; each Enter method replaces it with that state's Update method.
    /// </summary>
    private FSMState            _stateCurrent;
    /// <summary>
    /// ChangeStateTo runs this just before switching; each Enter method sets it, and RaceResume
    /// sets it too.
    /// </summary>
    private FSMState            _stateExit;

    public GuiTimeTrial         _gui;
    private CountDown           _countDown;

    private GameObject          _buggyGameObject;
    private Buggy               _buggy;

    private int                 _countTurn;
    /// <summary>
    /// Durations of completed laps, in order; LapChrono subtracts their sum from _chrono.
    /// </summary>
    private List<float>         _lapChronoList;
    /// <summary>
    /// 0 means no lap has been completed yet.
    /// </summary>
    private float               _bestChronoLap;
    /// <summary>
    /// Total race seconds; only RaceUpdate advances it, so time spent paused is not counted.
    /// </summary>
    private float               _chrono;

    public GhostRecorder        _ghostRecorder;
    public GhostPlayer          _ghostPlayer;
    private GhostRecord         _record;
    /// <summary>
    /// Serialized ghost of the finished race, which GameEnd(true) sends; it is emptied on reset and
    /// delete.
    /// </summary>
    private string              _strRecord;

    public FadeScreen           _fadeOpaque;
    public FadeScreen           _fadeTransparent;
    public PreRaceCamera        _camIntro;
    public Transform            _startingPoint;

    private Server              _ws;
    /// <summary>
    /// OnFinPartieHandler sets this when the game-end answer arrives; PostRaceUpdate waits for it.
    /// </summary>
    private bool                _dataSended;
    /// <summary>
    /// Game id taken from the start answer; it is "0" when that answer had no id.
    /// </summary>
    private string              _idPartie;
    private string              _ghost;
    private string              _boost;

    /// <summary>
    /// Gravity as it was before Start doubled it; OnDestroy puts it back.
    /// </summary>
    private Vector3             _g;
    /// <summary>
    /// Seconds EndRace waits before moving on to PostRace.
    /// </summary>
    private float               _endRaceCounter;

    public MinimapActivator     _minimap;
    /// <summary>
    /// Stays null until the server sends a non-empty ghost; once set, RaceUpdate ranks the buggy
    /// against it.
    /// </summary>
    private GameObject          _ghostBuggy;
    private WaypointsFromAnim   _waypoint;
    /// <summary>
    /// Laps of the server ghost, counted as its path position wraps past the start.
    /// </summary>
    private int                 _ghostTurn;
    /// <summary>
    /// Last valid path positions, kept whenever a lookup gives a negative value.
    /// </summary>
    private float               _ghostPosition;
    private float               _buggyPosition;

    public bool                 _showUI = true;
    public float                _countDownLength = 3.0f;
    #endregion

    #region Event
	/// <summary>
	/// Start events are raised through SendEvent by a state's Enter method, and End events by its
	/// Exit method.
	/// </summary>
	public event BaseEvent evtInitStart;
	public event BaseEvent evtInitEnd;
    public event BaseEvent evtResetStart;
    public event BaseEvent evtResetEnd;
	public event BaseEvent evtPreRaceStart;
	public event BaseEvent evtPreRaceEnd;
	public event BaseEvent evtCountdownStart;
	public event BaseEvent evtCountdownEnd;
	public event BaseEvent evtRaceStart;
	public event BaseEvent evtRaceEnd;
	public event BaseEvent evtEndRaceStart;
	public event BaseEvent evtEndRaceEnd;
	public event BaseEvent evtPostRaceStart;
	public event BaseEvent evtPostRaceEnd;
    public event BaseEvent evtMenuEndStart;
    public event BaseEvent evtMenuEndEnd;
    public event BaseEvent evtPauseStart;
    public event BaseEvent evtPauseEnd;
    /// <summary>
    /// Carries the lap time just finished; 0 is sent on reset and on delete so displays clear.
    /// </summary>
    public event FloatEvent evtLapEnd;
    /// <summary>
    /// Carries a new best lap; 0 is sent on reset and on delete.
    /// </summary>
    public event FloatEvent evtLapBestChrono;
    #endregion

#region Event Handler
    public void OnPause()
    {
        // Leaving Race this way runs RaceExit, so widgets are hidden and evtRaceEnd fires before
        // evtPauseStart.
        ChangeStateTo(new FSMState(PauseEnter));
    }
    public void OnResume()
    {
        // PauseExit runs first and raises evtPauseEnd. RaceResume then skips RaceEnter, so the
        // chrono, lap data and ghost ranking carry on.
        ChangeStateTo(new FSMState(RaceResume));
    }
    public void OnLastCheckPoint()
    {
        // Jumps straight to PostRace, skipping EndRace's one-second wait.
        ChangeStateTo(new FSMState(PostRaceEnter));
    }
	public void OnCountDownTick()
	{
        // Rounds up, so a counter of 2.3 is shown as 3.
        int intCounter = Mathf.CeilToInt(_countDown.Counter);
        _gui._countDownWidget.Text = string.Empty + intCounter + string.Empty;
	}
	public void OnCountDownEnd() 
	{
    	ChangeStateTo(new FSMState(RaceEnter));
	}
	public void OnReSet()
	{
		ChangeStateTo(new FSMState(ResetEnter));
	}
    public void OnDelete()
    {
        // Reports the game as unfinished and tears down as ResetEnter does, but also deletes the
        // buggy, track and game manager, then loads another scene.
        GameEnd(false);
        _strRecord = string.Empty;

        BuggyFactory2.ClearBuggy();
        Camera.mainCamera.GetComponent<BuggyCameraFollow>().OnIdle();
        BuggyFactory2.DeleteBuggy();

        TrackData.deleteTrack();
        GameManager.DeleteGameManager();

        _countTurn = 0;

        _chrono = 0.0f;
        _lapChronoList.Clear();
        _bestChronoLap = 0.0f;
        _fadeOpaque.SetScreenOverlayColor(new Color(0.0f, 0.0f, 0.0f, 1.0f)); 

        if (evtLapBestChrono != null)
            evtLapBestChrono(_bestChronoLap);
        if (evtLapEnd != null)
            evtLapEnd(0.0f);

        Application.LoadLevelAsync("1bis_lien");
    }
#endregion

#region Event Handler - Js Communication
    /// <summary>
    /// Handles the GAMESTART answer. It unsubscribes itself so it runs once per request, then
    /// stores the game id, sets up any ghost and applies boosts.
    /// </summary>
    void OnDebutPartieHandler(Dictionary<string, string> data)
    {
        // The answer to a game end sent meanwhile (Retry) is its own handler's.
        if (data["service"] != Services.GAMESTART)
            return;
        // Removed before the error check, so an error answer also ends the subscription.
        _ws.receivedHandler -= OnDebutPartieHandler;
        if (data["mess_err"] != string.Empty)
        {
            Debug.LogError("ERREUR: " + data["mess_err"] + string.Empty);
        }
        else
        {
            // Defaults used for any key the answer lacks.
            _idPartie   = "0";
            _ghost      = string.Empty;
            _boost      = "0";
            
            if (data.ContainsKey("id_partie"))
                _idPartie = data["id_partie"];

            if (data.ContainsKey("ghost"))
            {
                _ghost = data["ghost"];
                // CDATA markers around the ghost text are stripped before the text goes to
                // SetupGhost.
                _ghost = _ghost.Replace("<![CDATA[", string.Empty);
                _ghost = _ghost.Replace("]]>", string.Empty);

                // An empty ghost leaves _ghostBuggy null, so RaceUpdate shows 1/1.
                if (_ghost != string.Empty)
                {
                    _ghostPlayer.SetupGhost(_ghost);
                    _ghostBuggy = BuggyFactory2.GetGhost();
                }
            }

            if (data.ContainsKey("boosts"))
            {
                _boost = data["boosts"];
                // float.Parse throws on text that is not a number; the value is scaled by 0.02, so
                // "50" gives 1.
                float value = float.Parse(_boost);
                BoostManager.setBoostValue(value * 0.02f);
            }
        }
    }
    /// <summary>
    /// Handles the GAMEEND answer. It sets _dataSended even when the answer carries an error, so
    /// PostRace can still move on.
    /// </summary>
    void OnFinPartieHandler(Dictionary<string, string> data)
    {
        if (data["service"] != Services.GAMEEND)
            return;
        _ws.receivedHandler -= OnFinPartieHandler;
        if (data["mess_err"] != string.Empty)
        {
            Debug.LogError("ERREUR: " + data["mess_err"] + string.Empty);
        }

        _dataSended = true;
    }
#endregion
#region MonoBehaviour

    void Start()
    {
        // Update runs InitEnter on the first frame.
        _stateCurrent           = new FSMState(InitEnter);

        _idPartie   = string.Empty;
        _ghost      = string.Empty;
        _boost      = string.Empty;

        _endRaceCounter = 1.0f;

        _ghostBuggy = null;

        // Malus !!!
        _g = Physics.gravity;
        // Physics.gravity is global, so the value saved just above is restored in OnDestroy.
        Physics.gravity *= 2.0f;
    }

	void Update () 
	{
        if (_stateCurrent != null)
            _stateCurrent();
	}

     void OnDestroy()
     {
         Physics.gravity = _g;
     }
#endregion


#region Function
    /// <summary>
    /// Runs the current exit and then makes the next state's Enter current; Enter runs on the next
    /// Update. A null state is ignored and the current state keeps running.
    /// </summary>
    private void ChangeStateTo(FSMState nextState)
    {
		if (nextState != null)
		{
            if (_stateExit != null)
                _stateExit();

			_stateCurrent = nextState;
		}
    }

    private void SendEvent(BaseEvent evt)
    {
        if (evt != null)
            evt();
    }

    /// <summary>
    /// The checkpoint manager calls this for each completed lap. LapChrono is read before the lap
    /// is added to the list, so it gives the lap just finished. The widget shows the lap now
    /// starting: after lap 1, _countTurn is 1 and "2" of _lapCount is shown.
    /// </summary>
    void Turn()
    {
        _countTurn++;
        _gui._tourWidget.setText("Tour", ToolBox.FormatNumberTour(_countTurn + 1, _lapCount));

        float lap   = LapChrono();
        _lapChronoList.Add(lap);

        // Since 0 means no best yet, the first lap always becomes the best.
        if (lap < _bestChronoLap || _bestChronoLap == 0.0f)
        {
            _bestChronoLap = lap;
            if (evtLapBestChrono != null)
                evtLapBestChrono(_bestChronoLap);
        }

        if (evtLapEnd != null)
            evtLapEnd(lap);
    }

    /// <summary>
    /// Time of the current lap, worked out as the total chrono minus all completed laps: 95 s with
    /// laps of 30 and 32 gives 33.
    /// </summary>
    float LapChrono()
    {
        float lap   = _chrono;
        foreach(float chrono in _lapChronoList)
            lap -= chrono;

        return lap;
    }

    /// <summary>
    /// Subscribes the current buggy to checkpoint, GUI, race-event and camera boost handlers.
    /// ResetEnter removes exactly these handlers, so the two lists must match; otherwise handlers
    /// would fire twice or stay attached to the old buggy.
    /// </summary>
    void InitBuggy()
    {
        _buggy._checkpointManager._turn                 += Turn;

        if (_showUI == true)
        {
            _buggy._wrongDirection                          += _gui.ShowWrongDirection;
            _buggy._warning                                 += _gui.Warning;
        }

        evtRaceStart                 	+= _buggy.Driving;
        evtPreRaceStart                 += _buggy.Prerace;
        evtPostRaceStart                += _buggy.Postrace;


        evtPauseStart                   += _buggy.OnPause;
        evtPauseEnd                     += _buggy.Driving;

        _gui.evtRespawn               	+= _buggy.Repositioning;
        _gui._btnReverseCar.evtPress 	+= _buggy.ReverseCar;
        _gui._btnReverseCar.evtClick 	+= _buggy.GoodDirectionCar;


        _buggy.evtBoostStart                      += Camera.mainCamera.GetComponent<BuggyCameraFollow>().OnBoostStart;
        _buggy.evtBoost                           += Camera.mainCamera.GetComponent<BuggyCameraFollow>().OnBoost;
        _buggy.evtBoostEnd                        += Camera.mainCamera.GetComponent<BuggyCameraFollow>().OnBoostEnd;
    }

    /// <summary>
    /// Sends only in the editor or web player, and only with an initialised server. Buggy and track
    /// are sent as enum value plus one (0 becomes 1). Any literal "null" text is removed from the
    /// ghost type, and a friend ghost id is added when set. It then listens for the answer.
    /// </summary>
    void GameStart()
	{
        if (Application.isEditor || Application.isWebPlayer) 
        {
            if (_ws._isInit == true)
            {
                int buggy = (int)GameManager.Buggy + 1;
                int track = (int)GameManager.Track + 1;
                string ghostId  = GameManager.IdGhostFriend;
                string gameManagerGhost = GameManager.GhostType;

                Dictionary<string, string> initData    = new Dictionary<string, string>();
                initData.Add("buggy", string.Empty + buggy + string.Empty);
                initData.Add("track", string.Empty + track + string.Empty);
                gameManagerGhost = gameManagerGhost.Replace("null", string.Empty);
                if (gameManagerGhost != string.Empty)
                    initData.Add("ghost", gameManagerGhost);
                if (ghostId != string.Empty)
                    initData.Add("ghost_friend_id", ghostId);
                _ws.sendRequest(Services.GAMESTART, initData, false);
                _ws.receivedHandler += OnDebutPartieHandler;
            }
        }
	}

    /// <summary>
    /// Sends the game id, plus the total time and recorded ghost for a finished race; with
    /// isComplet false, only the id is sent.
    /// </summary>
    void GameEnd(bool isComplet)
    {
        if (Application.isEditor || Application.isWebPlayer) 
        {
            if (_ws._isInit == true)
            {
                Dictionary<string, string> endData     = new Dictionary<string, string>();

                if (_idPartie != null)
                {
                    // Whitespace is stripped from the id, and an empty id is left out of the
                    // request.
                    _idPartie = _idPartie.Replace(" ", string.Empty);
                    _idPartie = _idPartie.Replace("\n", string.Empty);
                    _idPartie = _idPartie.Replace("\r", string.Empty);
                    _idPartie = _idPartie.Replace("\t", string.Empty);
                    if (_idPartie != string.Empty)
                        endData.Add("id_partie", _idPartie);
                }

                if (isComplet == true)
				{
                    endData.Add("temps", string.Empty + _chrono + string.Empty);
                    endData.Add("ghost", _strRecord);
				}
                // Only the answer to this request ends PostRaceUpdate's wait, not one to an earlier game.
                _dataSended = false;
                _ws.sendRequest(Services.GAMEEND, endData, false);
                _ws.receivedHandler += OnFinPartieHandler;
            }
        }
    }

    /// <summary>
    /// Laps done plus the relative position along the path: 1 while the buggy is ahead of the
    /// ghost, 2 while the ghost is ahead.
    /// </summary>
    int CheckBuggysPosition()
    {
        float buggy = _waypoint.GetRelativePosition(_waypoint.GetNearestPoint(_buggyGameObject.transform.position));
        float ghost = _waypoint.GetRelativePosition(_waypoint.GetNearestPoint(_ghostBuggy.transform.position));
        // Off the path (-1: outside a corner, or the ghost below the track until it starts), each
        // keeps its last position.
        if (buggy < 0.0f)
            buggy = _buggyPosition;
        if (ghost < 0.0f)
            ghost = _ghostPosition;
        // A drop of more than 0.5 means the ghost passed the start, for example 0.95 followed by
        // 0.02. The buggy's laps come from _countTurn instead.
        if (ghost < _ghostPosition - 0.5f)
            _ghostTurn++;
        // Stored only after the wrap check, because that check compares against the previous
        // value.
        _buggyPosition = buggy;
        _ghostPosition = ghost;

        // Buggy 1 lap + 0.3 against ghost 1 lap + 0.4 gives 1.3 < 1.4, so the result is 2.
        if (_countTurn + buggy < _ghostTurn + ghost)
            return 2;
        return 1;
    }
#endregion


#region State Machine

#region Init
	/// <summary>
	/// Wires every subscription not tied to the buggy; since reset never runs Init again, these are
	/// made only once. The screen starts opaque black.
	/// </summary>
	void InitEnter()
	{
		SendEvent(evtInitStart);

        _fadeOpaque.SetScreenOverlayColor(new Color(0.0f, 0.0f, 0.0f, 1.0f));

        // CountDown of _countDownLength seconds; it only advances inside CountdownUpdate.
        _countDown              = new CountDown(_countDownLength, false);
        _lapChronoList          = new List<float>();
        _bestChronoLap          = 0.0f;

        // The buggy must be fetched before InitBuggy subscribes to it.
        _buggyGameObject        = BuggyFactory2.GetBuggy();
        _buggy                  = _buggyGameObject.GetComponent<Buggy>();
        _waypoint               = GameObject.FindGameObjectWithTag("Waypoint").GetComponent<WaypointsFromAnim>();

        InitBuggy();

        evtResetStart                   						+= _countDown.OnReset;
        evtResetStart                   						+= _gui.HideAllWidget;
        evtResetStart                   						+= Camera.mainCamera.GetComponent<BuggyCameraFollow>().OnIdle;


        evtResetEnd                     						+= _fadeOpaque.OnFadeIn;

        evtCountdownStart               						+= _countDown.OnStart;
        _countDown.evtTick              						+= OnCountDownTick;
		_countDown.evtEnd               						+= OnCountDownEnd;
        evtCountdownStart               						+= _gui.OnStartCountDown;
        evtCountdownEnd             							+= _gui.OnEndCountDown;


		if (_showUI == true)
		{
        	evtRaceStart                    						+= _gui.OnStartRace;
			evtEndRaceEnd                   						+= _gui.OnEndRace;
        	evtLapEnd                       						+= _gui.OnLapCompleted;
        	evtMenuEndStart                 						+= _gui.OnPostRace;
        	evtLapBestChrono                						+= _gui.LapBestChrono;
		}

        _gui.evtPause                   						+= OnPause;
        _gui.evtResume                  						+= OnResume;
		_gui.evtRetry     										+= OnReSet;
		_gui.evtDelete    										+= OnDelete;

        _strRecord                      						= string.Empty;

        _ghostRecorder.GetGhostRecord(ref _record); 
        _ghostPlayer.SetGhostRecord(ref _record); 

        evtRaceStart                    						+= _ghostRecorder.OnRecord;
        evtPauseStart                   						+= _ghostRecorder.OnStop;
        evtPauseEnd                     						+= _ghostRecorder.OnRecord;
        evtEndRaceEnd                   						+= _ghostRecorder.OnSave;
        evtResetStart                   						+= _ghostRecorder.OnReset;

        evtPostRaceStart                						+= _ghostPlayer.PlayPostRace;
        evtResetStart                   						+= _ghostPlayer.OnIdle;
        evtRaceStart                    						+= _ghostPlayer.OnPlayGhost;

        evtPreRaceStart                 						+= _fadeOpaque.OnFadeIn;
        evtPostRaceStart                						+= _fadeOpaque.OnFadeIn;
        evtCountdownStart               						+= _fadeTransparent.OnFadeIn;
        evtEndRaceEnd                   						+= _fadeOpaque.OnFadeIn;


        // PreRaceUpdate does nothing; the intro camera's end event calls GoCountDown to leave
        // PreRace.
        evtPreRaceStart                 						+= _camIntro.startAnim;
        _camIntro._animIntroEnd   								+= GoCountDown;
        _camIntro._cameraOnBuggy			   					+= Camera.mainCamera.GetComponent<BuggyCameraFollow>().CameraOnBuggy;
        _camIntro._cameraIntroFade			  					+= _fadeOpaque.OnFadeOut;
        _camIntro._animIntroEnd									+= _fadeOpaque.OnFadeIn;

        // The minimap is optional and stays hidden until the race starts.
        if (_minimap != null)
        {
            evtRaceStart                 						+= _minimap.Show;
            evtRaceEnd                 						    += _minimap.Hide;
            _minimap.Hide();
        }

        // Fetched here, before CountdownEnter calls GameStart, which needs it.
        _ws                     								= Server.getInstance();
        _dataSended           									= false;

        // Enter methods set the update and exit delegates directly rather than through
        // ChangeStateTo, so no exit runs here.
        _stateCurrent           								= new FSMState(InitUpdate);
        _stateExit              								= new FSMState(InitExit);
	}

	void InitUpdate()
	{
        // Init lasts a single frame.
        ChangeStateTo(new FSMState(PreRaceEnter));
	}

	void InitExit()
	{
		SendEvent(evtInitEnd);
	}
#endregion

#region Reset
	/// <summary>
	/// Reports the current game as unfinished, detaches every handler InitBuggy put on the old
	/// buggy, fetches the buggy again, raises evtResetStart and clears lap data. The next frame,
	/// ResetUpdate runs InitBuggy again and goes straight to Countdown, skipping the intro camera.
	/// </summary>
	void ResetEnter()
	{
		GameEnd(false);

        _strRecord = string.Empty;

        BuggyFactory2.ClearBuggy();
        Camera.mainCamera.GetComponent<BuggyCameraFollow>().OnIdle();

        _buggy._checkpointManager._turn             -= Turn;


        if (_showUI == true)
        {
            _buggy._wrongDirection                      -= _gui.ShowWrongDirection;
            _buggy._warning                             -= _gui.Warning;
        }

        evtRaceStart                    -= _buggy.Driving;
        evtPreRaceStart                 -= _buggy.Prerace;
        evtPostRaceStart                -= _buggy.Postrace;


        evtPauseStart                   -= _buggy.OnPause;
        evtPauseEnd                     -= _buggy.Driving;

        _gui.evtRespawn                 -= _buggy.Repositioning;
        _gui._btnReverseCar.evtPress    -= _buggy.ReverseCar;
        _gui._btnReverseCar.evtClick    -= _buggy.GoodDirectionCar;

        _buggy.evtBoostStart                            -= Camera.mainCamera.GetComponent<BuggyCameraFollow>().OnBoostStart;
        _buggy.evtBoost                                 -= Camera.mainCamera.GetComponent<BuggyCameraFollow>().OnBoost;
        _buggy.evtBoostEnd                              -= Camera.mainCamera.GetComponent<BuggyCameraFollow>().OnBoostEnd;

        _buggyGameObject = BuggyFactory2.GetBuggy();
        _buggy = _buggyGameObject.GetComponent<Buggy>();

		// Raised after the new buggy is fetched; subscribers reset the countdown and ghost
		// recorder, hide widgets and idle the ghost player.
		SendEvent(evtResetStart);
		_countTurn = 0;

        _chrono = 0.0f;
        _lapChronoList.Clear();
        _bestChronoLap = 0.0f;
        _fadeOpaque.SetScreenOverlayColor(new Color(0.0f, 0.0f, 0.0f, 1.0f)); 

        if (evtLapBestChrono != null)
            evtLapBestChrono(_bestChronoLap);
        if (evtLapEnd != null)
            evtLapEnd(0.0f);

        _stateCurrent               = new FSMState(ResetUpdate);
        _stateExit                  = new FSMState(ResetExit);
	}

    /// <summary>
    /// Resubscribes the new buggy and puts the camera on it before counting down again.
    /// </summary>
    void ResetUpdate()
    {
		InitBuggy();
        Camera.mainCamera.GetComponent<BuggyCameraFollow>().CameraOnBuggy(_buggyGameObject);
        
		ChangeStateTo(new FSMState(CountdownEnter));
    }

    void ResetExit()
    {
        SendEvent(evtResetEnd);
    }
#endregion  

#region PreRace
    void PreRaceEnter()
    {
        SendEvent(evtPreRaceStart);
        
        _stateCurrent = new FSMState(PreRaceUpdate);
        _stateExit = new FSMState(PreRaceExit);
    }

    void PreRaceUpdate()
    {
    }

    void PreRaceExit()
    {
        SendEvent(evtPreRaceEnd);
    }
#endregion

#region Countdown
    public void GoCountDown()
    {
        ChangeStateTo(new FSMState(CountdownEnter));
    }

    /// <summary>
    /// GameStart runs at every countdown, so a retry asks for a new game after ResetEnter has ended
    /// the old one.
    /// </summary>
    void CountdownEnter()
    {
        SendEvent(evtCountdownStart);
        if (_buggy._car.sound != null)
            _buggy._car.sound.SoundDecompte321();

        GameStart();

        _stateCurrent = new FSMState(CountdownUpdate);
        _stateExit = new FSMState(CountdownExit);
    }

    /// <summary>
    /// The countdown's tick and end events come from this call; the end event reaches
    /// OnCountDownEnd, which enters Race.
    /// </summary>
    void CountdownUpdate()
    {
        _countDown.Update();
    }

    void CountdownExit()
    {
        SendEvent(evtCountdownEnd);
    }
#endregion

#region RaceResume
    /// <summary>
    /// Installs Race's update and exit without RaceEnter, so evtRaceStart is not raised and the
    /// chrono keeps its value.
    /// </summary>
    void RaceResume()
    {
        _stateCurrent = new FSMState(RaceUpdate);
        _stateExit = new FSMState(RaceExit);
    }
#endregion  

#region Race
    /// <summary>
    /// Resets the total chrono and ghost ranking at race start; Init or Reset has already cleared
    /// the lap data.
    /// </summary>
    void RaceEnter()
    {
        SendEvent(evtRaceStart);

        _chrono = 0;
        _ghostTurn = 0;
        _ghostPosition = 0.0f;
        _buggyPosition = 0.0f;

        _stateCurrent = new FSMState(RaceUpdate);
        _stateExit = new FSMState(RaceExit);
    }

    /// <summary>
    /// Each frame, advances the chrono, ranks the buggy against the server ghost when there is one,
    /// refreshes the GUI, and ends the race once the lap count is reached.
    /// </summary>
    void RaceUpdate()
    {
        _chrono += Time.deltaTime;

        string pos = "1/1";
        if (_ghostBuggy != null)
        {
            int positionRace = CheckBuggysPosition();
            pos = string.Empty + positionRace + "/2";
        }

        _gui._chronoWidget.Text = ToolBox.FormatSecondToChrono(_chrono);
        _gui._chronoWidgetRace.Text = ToolBox.FormatSecondToChrono(LapChrono());
        _gui._speedWidget.Text = ToolBox.FormatMeterPerSecToKilometerPerHour(_buggy.GetSpeed());
        _gui._tourWidget.setText("12", pos);


        // Reached once Turn has counted _lapCount laps, which is 3 by default.
        if (_countTurn == _lapCount)
        {
            ChangeStateTo(new FSMState(EndRaceEnter));
        }
    }
    
    void RaceExit()
    {
        _gui.HideAllWidget();
        SendEvent(evtRaceEnd);
    }
#endregion

#region EndRace
    /// <summary>
    /// Waits about one second before PostRace; the counter is checked before it is decremented.
    /// </summary>
    void EndRaceEnter()
    {
        SendEvent(evtEndRaceStart);
        _endRaceCounter = 1.0f;
        _stateCurrent = new FSMState(EndRaceUpdate);
        _stateExit = new FSMState(EndRaceExit);
    }

    void EndRaceUpdate()
    {
        if (_endRaceCounter <= 0.0f)
            ChangeStateTo(new FSMState(PostRaceEnter));
        else
            _endRaceCounter -= Time.deltaTime;
    }

    void EndRaceExit()
    {
        SendEvent(evtEndRaceEnd);
    }
#endregion

#region PostRace
    /// <summary>
    /// Shows the final time, takes the recorded ghost as a string and sends the finished game.
    /// OnLastCheckPoint also enters here directly.
    /// </summary>
    void PostRaceEnter()
    {
        SendEvent(evtPostRaceStart);

        _gui._chronoEndWidget.Text = ToolBox.FormatSecondToChrono(_chrono);

        _strRecord = _ghostRecorder.GetStringGhostRecord();
        Debug.Log("PostRaceEnter - _strRecord(" + _strRecord.Length + ")");
		if (_strRecord.Length > 5)
		{
			for (int i = 0; i < 5; i++)
	        Debug.Log(_strRecord[i]);
		}

        GameEnd(true);
        _stateCurrent	= new FSMState(PostRaceUpdate);
        _stateExit		= new FSMState(PostRaceExit);
    }

    /// <summary>
    /// Waits for the game-end answer only in the editor or web player with an initialised server;
    /// otherwise it moves to MenuEnd on the first frame. _dataSended is cleared before leaving so a
    /// later game waits again.
    /// </summary>
    void PostRaceUpdate()
    {
        if (Application.isEditor || Application.isWebPlayer) 
        {
            if (_ws._isInit)
            {
                if (_dataSended == true)
                {
                    _dataSended = false;
                    ChangeStateTo(new FSMState(MenuEndEnter));
                }
            }
            else
            {
                ChangeStateTo(new FSMState(MenuEndEnter));
            }
        }
        else
        {
            ChangeStateTo(new FSMState(MenuEndEnter));
        }
    }

    void PostRaceExit()
    {
        SendEvent(evtPostRaceEnd);
    }
#endregion

#region MenuEnd
    /// <summary>
    /// evtMenuEndStart subscribers show the end menu; the state then idles until a GUI retry or
    /// delete event.
    /// </summary>
    void MenuEndEnter()
    {
        SendEvent(evtMenuEndStart);
        _stateCurrent  	= new FSMState(MenuEndUpdate);
        _stateExit     	= new FSMState(MenuEndExit);
    }

    void MenuEndUpdate()
    {
    }

    void MenuEndExit()
    {
        SendEvent(evtMenuEndEnd);
    }
#endregion


#region Pause
    /// <summary>
    /// Through evtPauseStart the buggy pauses and the ghost recorder stops; PauseUpdate does
    /// nothing, and OnResume returns to Race.
    /// </summary>
    void PauseEnter()
    {
        SendEvent(evtPauseStart);
        _stateCurrent = new FSMState(PauseUpdate);
        _stateExit = new FSMState(PauseExit);
    }

    void PauseUpdate()
    {
    }

    void PauseExit()
    {
        SendEvent(evtPauseEnd);
    }
#endregion

#endregion
}
