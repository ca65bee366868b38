/*
 * Sets up a post-race ghost replay. Start reads web player arguments into InitArgs. The Init state
 * downloads ghost XML from _urlGhost while filling the progress bar, or uses built-in XML when no
 * URL is given. The XML goes to GhostPlayer.SetupGhost, then the Race state starts playback, moves
 * the camera to the ghost and destroys the player's buggy. The state machine runs from Update
 * rather than FixedUpdate.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class RaceChecker : MonoBehaviour 
{
	public GuiRaceChecker		_gui;
	public GhostPlayer			_ghostPlayer;
	
	private FSMState				_stateCurrent;
	private FSMState				_stateExit;
		
	
	private Dictionary<string, string>		_webPlayerArgs;
	private	InitArgs						_args;
	private WWW				_www;
	private	string			_xmlGhost;
	
	private	WidgetBar		_uiProgressBar;

	// Use this for initialization
	void Start () 
	{
		_xmlGhost = string.Empty;
		_stateExit = null;
		_stateCurrent = new FSMState(this.InitEnter);
		_www = null;
		
		_webPlayerArgs = new Dictionary<string, string>();
		
		ToolBox.WebPlayerArg( ref _webPlayerArgs );
		// Built with default values; Init is then given the web player arguments.
		_args = new InitArgs( "http://demo.example/racegame/dispatch.php?service=init", string.Empty, string.Empty, string.Empty, string.Empty );  
		_args.Init( _webPlayerArgs );
	}
	
	// Update is called once per frame
	void Update () 
	{
		// UPDATE
		if ( _stateCurrent != null )
		{
			_stateCurrent();
		}
	}
	
	// FSM /////////////////////////////////////////////
	void ChangeStateTo( FSMState nextState )
	{
		if ( nextState != null )
		{
			if ( _stateExit != null )
			{
				_stateExit();
			}
			
			_stateCurrent = nextState;
		}
	}
	///////////////////////////////////////////////////
	void SendEvent( BaseEvent evt )
	{
		if ( evt != null ) { evt(); }
	}
	
	///////////////////////////////////////////////////
	void InitEnter()
	{
		_uiProgressBar = _gui._loadingBar;
		
		// An empty _urlGhost leaves _www null, which InitUpdate treats as the no-download case.
		if ( _args._urlGhost != ("")) 
		{
			_www = new WWW(_args._urlGhost);
		}
		else
		{
			_www = null;
		}
		
		_stateCurrent = new FSMState(this.InitUpdate);
		_stateExit = new FSMState(this.InitExit);
	}
	void InitUpdate()
	{
		if ( _www == null )
		{
			_uiProgressBar.SetRelativeProgress(1.0f);
			ChangeStateTo( new FSMState(this.InitGhostEnter) );
		}
		else if ( _www.isDone == true && _www.error != null ) 
		{
			// A failed download has no ghost to replay.
			Debug.LogError("RaceChecker - ghost: " + _www.error);
			// A null state stops Update from running any state, and InitExit is not called, so the
			// scene stays on loading.
			_stateCurrent = null;
		}
		else if ( _www.isDone == true ) 
		{
			// Reached only once the download finished without an error.
			_xmlGhost = _www.text;
			_ghostPlayer.SetupGhost(_xmlGhost);
			_uiProgressBar.SetRelativeProgress(1.0f);
			ChangeStateTo( new FSMState(this.RaceEnter) );
		}
		else
		{
			_uiProgressBar.SetRelativeProgress(_www.progress);
			Debug.Log("progress: " + _www.progress + string.Empty);
		}
	}
	void InitExit()
	{
	}
	/////////////////////////// DEBUG
	void InitGhostEnter()
	{
		// Built-in XML used when no download URL is given.
		_xmlGhost = GhostDebugTmpXML._GhostXmlTmp;
		_ghostPlayer.SetupGhost(_xmlGhost);
		_stateCurrent = new FSMState(this.InitGhostUpdate);
		_stateExit = new FSMState(this.InitGhostExit);
	}
	void InitGhostUpdate()
	{
		// Moves on one step after InitGhostEnter, by the same route a finished download takes.
		ChangeStateTo( new FSMState(this.RaceEnter) );
	}
	void InitGhostExit()
	{
	}
	
	void RaceEnter()
	{
		// enable GHOST PLAYER
		_ghostPlayer.OnPlayGhost();
		// set new camera parent 
		GameObject ghostBuggy = BuggyFactory2.GetGhost();
		ToolBox.SetCameraFollowToPostRaceBuggy( ghostBuggy );
		/// Destroy Buggy player
		GameObject buggy = BuggyFactory2.GetBuggy();
		// The camera was handed to the ghost just before, so it no longer follows the object being
		// destroyed.
		GameObject.DestroyImmediate( buggy );
		
		_stateCurrent = new FSMState(this.RaceUpdate);
		_stateExit = new FSMState(this.RaceExit);
	}
	
	void RaceUpdate()
	{
	}
	
	void RaceExit()
	{
	}
}
