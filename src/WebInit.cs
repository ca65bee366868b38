/*
 * Boots the web build. It reads query-string parameters and asks a web service to initialise. In
 * the editor it then performs a login, then fetches the buggy accessory settings, then downloads
 * and loads the race scene while filling a progress bar. The steps are states in _stateCurrent,
 * run from Update: each Enter method sends a request and subscribes a handler to
 * Server.receivedHandler, the handler sets an OK flag and unsubscribes, and the matching Update
 * method advances once the flag is true. Chosen buggy, track, ghost and accessory values go to
 * GameManager statics for later levels, and a service error opens the error page instead of
 * advancing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebInit : MonoBehaviour
{
	#region VariableDeclarations
	
	public GuiLoaderWeb _gui;
	public WebSceneData _sceneData;
	
	private WidgetBar	_uiProgressBar;
	
	private Dictionary<string,string>	_webPlayerArgs;

	
	#region Server stuff
	
	private Server					_ws;
	private bool					_isInitOK;
	
	#endregion
	
	#region Init args
	
	private InitArgs				_args;
	private bool					_isBuggySettingsOK;
	private bool					_isLoginOK;
	
	#endregion
	
	private string _errorURL;
	
	#region FSM
	private FSMState					_stateCurrent;
	private FSMState					_stateExit;
	
	#endregion
	
	#endregion
	
	#region Members
	
	void Start()
	{
		
		_errorURL = "http://demo.studio.example/racer/";
		
		_webPlayerArgs = new Dictionary<string, string>();
		
		// Parameters are parsed before InitArgs is built, because Init reads them from
		// _webPlayerArgs.
		WebPlayerArg();
		
		// These defaults hold when no query string is present, e.g. in the editor: buggy 1, track
		// 1 and no friend ghost.
		_args = new InitArgs("http://demo.studio.example/racer/dispatch.php?service=init", "1", "1", string.Empty, "best");
		_args.Init(_webPlayerArgs);
		
		GameManager.IdGhostFriend = _args._idGhostFriend;
		GameManager.GhostType = _args._enumGhostType;

		_stateExit = new FSMState(InitExit);
		_stateCurrent = new FSMState(InitEnter);	
	}
	
	void Update() 
	{
		if(_stateCurrent!=null)
			_stateCurrent();
	}

	#region FSM Methods
	/// <summary>
	/// A null target is ignored here, so code that stops the machine assigns _stateCurrent directly
	/// instead.
	/// </summary>
	private void ChangeStateTo(FSMState nextState)
	{
		if(nextState!=null)
		{
			if(_stateExit != null)
				_stateExit();

			_stateCurrent = nextState;
		}
	}
	#endregion

	#region State Enter - Update - Exit

	void InitEnter()
	{
		Debug.Log("InitEnter - Enter");
		
		_isInitOK = false;
		_isBuggySettingsOK = false;
		_isLoginOK = false;
		
		// The bar comes from the loader GUI and must be assigned before ProgressBar is first used.
		_uiProgressBar = _gui._loadingBar;
		
		ProgressBar(0);
		
		// int.Parse throws on a non-numeric buggy or track parameter.
		int myBuggy = int.Parse(_args._idBuggy);
		int myTrack = int.Parse(_args._idTrack);
		
		// Web ids start at 1 and the enums at 0, so ids are shifted down and clamped into 0..2:
		// buggy "1" becomes 0, "7" becomes 2, and "0" stays 0.
		myBuggy --;
		myBuggy = Mathf.Clamp(myBuggy, 0, 2);
		
		// The scene id keeps the raw track number, taken before the shift.
		_sceneData.SceneId = myTrack;
		
		GameManager.Buggy = (Buggydata.TYPEBUGGY)myBuggy;

		myTrack -= 1;			
		myTrack = Mathf.Clamp(myTrack, 0, 2);
		
		GameManager.Track = (GuiRace.RACE)myTrack;
		
		_ws = Server.getInstance();
		
		Debug.Log("url init: "+ _args._urlInit);

		// The handler is in place before init sends its request; InitHandler removes itself after
		// the reply.
		_ws.receivedHandler += this.InitHandler;
		_ws.init(_args._urlInit, "YOUR_APP_KEY");
		
		_stateExit = new FSMState(InitExit);
		_stateCurrent = new FSMState(InitUpdate);

		Debug.Log("InitEnter - EXIT");
	}

	void InitUpdate ()
	{
		if(_isInitOK) 
		{
			// Only the editor passes through the hard-coded login; other builds go straight to
			// buggy settings.
			if(Application.isEditor)
				ChangeStateTo(new FSMState(LoginEnter));
			else
				ChangeStateTo(new FSMState(BuggySettingsEnter));
		}
	}

	void InitExit() {}



	void LoginEnter()
	{
		// fake login
		
		Dictionary<String,String> data = new Dictionary<string, string>();
		data.Add("email", "test.user@mail.example");
		data.Add("password", "YOUR_TEST_PASSWORD");
		
		_ws.sendRequest(Services.LOGIN,data, false);
		
		
		_ws.receivedHandler += this.LoginHandler;
		
		_stateExit = new FSMState(LoginExit);
		_stateCurrent = new FSMState(LoginUpdate);
	}
	
	void LoginUpdate ()
	{
		if(_isLoginOK) 
			ChangeStateTo(new FSMState(BuggySettingsEnter));
	}
	
	void LoginExit() {}


	void BuggySettingsEnter()
	{
		Dictionary<String,String> data = new Dictionary<string, string>();
		// The buggy id is sent as the raw parameter string, not the clamped enum index.
		data.Add("id", _args._idBuggy);
		
		_ws.sendRequest(Services.BUGGYSETTINGS,data, false);
		
		
		_ws.receivedHandler += this.BuggySettingsHandler;
		
		_stateExit = new FSMState(BuggySettingsExit);
		_stateCurrent = new FSMState(BuggySettingsUpdate);
	}
	
	void BuggySettingsUpdate ()
	{
		if(_isBuggySettingsOK) 
			ChangeStateTo(new FSMState(DownloadEnter));
	}
	
	void BuggySettingsExit() {}


	
	
	void DownloadEnter()
	{
		// The scene data, including any url set by InitHandler, is handed to the static loader
		// before GetScene starts the download.
		WebSceneLoader._sceneData = _sceneData;
		WebSceneLoader._evtSceneOK += this.OnDownloadSceneOK;
		WebSceneLoader._evtSceneError += this.OnDownloadFailed;
		WebSceneLoader._evtSceneDownloadStart += this.OnDownloadStart;
		
		WebSceneLoader.GetScene();
		
		_stateExit = new FSMState(DownloadExit);
		_stateCurrent = new FSMState(DownloadUpdate);
	}
	
	void DownloadUpdate()
	{
		// Once progress reaches 1 the bar is pinned full and polling stops; loading the scene is
		// left to OnDownloadSceneOK.
		if(WebSceneLoader._downloadScene.progress >= 1.0f)
		{
			ProgressBar(1.0f);
			_stateCurrent = null;
		}
		else
		{
			ProgressBar(WebSceneLoader._downloadScene.progress);
		}
	}
	
	void DownloadExit(){}
	
	void OnDownloadSceneOK()
	{
		
		_stateCurrent = null;
		Application.LoadLevel(WebSceneLoader._sceneData._sceneName);
	}
	
	void OnDownloadFailed()
	{
		_stateCurrent = null;
	}
	
	void OnDownloadStart()
	{
		// A download start puts polling back in place even after DownloadUpdate or a failure
		// cleared the state.
		_stateCurrent = new FSMState(DownloadUpdate);
	}
	
	void OnDestroy()
	{
		// The loader's events outlive this level.
		WebSceneLoader._evtSceneOK -= this.OnDownloadSceneOK;
		WebSceneLoader._evtSceneError -= this.OnDownloadFailed;
		WebSceneLoader._evtSceneDownloadStart -= this.OnDownloadStart;
	}

	
	#endregion
	
	#region Custom Handler
	
	void InitHandler(Dictionary<string, string> data)
	{
		Debug.Log("InitHandler - ENTER");
		
		// An error code stops the web start here, on the error page.
		_isInitOK = data["mess_err"] == string.Empty;
		
		// Each handler removes itself after its one reply, so later responses on the shared server
		// reach only the next step's handler.
		_ws.receivedHandler -= this.InitHandler;
		
		// Known codes are only logged with a description; every error, known or not, ends at the
		// same error page.
		if(data["mess_err"] != string.Empty)
		{
			Debug.Log("webservice error: "+data["mess_err"]);
			
			if(data["mess_err"] == "ERR96")
			{
				Debug.Log("bad checksum");
			}
			else if(data["mess_err"] == "ERR97")
			{
				Debug.Log("problème de session");
			}
			else if(data["mess_err"] == "ERR98")
			{
				Debug.Log("problème de paramètre");
			}
			else if(data["mess_err"] == "ERR99")
			{
				Debug.Log("erreur serveur");
			}
			else 
			{
				Debug.Log("unknown error");
			}
			
			Application.OpenURL(_errorURL);
		}
			
			
		// The scene url is taken even when an error was reported; an empty path leaves
		// _sceneData._url unchanged.
		if(data["path"] != string.Empty)
		{
			Debug.Log("scene path: "+data["path"]);
			_sceneData._url = data["path"];
		}
		else
		{
			Debug.Log("scene path: "+"-");
		}
		
		Debug.Log("InitHandler - EXIT");
	}
	
	void LoginHandler(Dictionary<string, string> data)
	{
		Debug.Log("LoginHandler - ENTER");
		
		_isLoginOK = data["mess_err"] == string.Empty;
		
		_ws.receivedHandler -= this.LoginHandler;
		
		if(data["mess_err"] != string.Empty)
		{
			Debug.Log("webservice error: "+data["mess_err"]);
			
			if(data["mess_err"] == "ERR96")
			{
				Debug.Log("bad checksum");
			}
			else if(data["mess_err"] == "ERR97")
			{
				Debug.Log("problème de session");
			}
			else if(data["mess_err"] == "ERR98")
			{
				Debug.Log("problème de paramètre");
			}
			else if(data["mess_err"] == "ERR99")
			{
				Debug.Log("erreur serveur");
			}
			else if(data["mess_err"] == "ERR05")
			{
				Debug.Log("email invalide");
			}
			else if(data["mess_err"] == "ERR06")
			{
				Debug.Log("erreur d'identification");
			}
			else 
			{
				Debug.Log("unknown error");
			}
			
			Application.OpenURL(_errorURL);
		}
		else
		{
			Debug.Log("login OK");
		}
		
		Debug.Log("LoginHandler - EXIT");
	}
	
	void BuggySettingsHandler(Dictionary<string, string> data)
	{
		Debug.Log("BuggySettingsHandler - ENTER");
		
		_isBuggySettingsOK = data["mess_err"] == string.Empty;
		
		_ws.receivedHandler -= this.BuggySettingsHandler;
		
		if(data["mess_err"] != string.Empty)
		{
			Debug.Log("webservice error: "+data["mess_err"]);
			
			if(data["mess_err"] == "ERR96")
			{
				Debug.Log("bad checksum");
			}
			else if(data["mess_err"] == "ERR97")
			{
				Debug.Log("problème de session");
			}
			else if(data["mess_err"] == "ERR98")
			{
				Debug.Log("problème de paramètre");
			}
			else if(data["mess_err"] == "ERR99")
			{
				Debug.Log("erreur serveur");
			}
			else 
			{
				Debug.Log("unknown error");
			}
			
			Application.OpenURL(_errorURL);
		}
		else
		{
			Debug.Log("accessory: "+data["custom"]);
			
			// All three accessories are cleared first, then set from the comma-separated custom
			// field.
			GameManager.Accessory1 = false;
			GameManager.Accessory2 = false;
			GameManager.Accessory3 = false;
			
			string[] thunes = data["custom"].Split(',');
			
			foreach(string thune in thunes)
			{
				Debug.Log("Accessory: "+ thune);
				
				// Matching is by substring, so an entry such as "12" sets both accessory 1 and
				// accessory 2.
				if(thune.Contains("1"))
					GameManager.Accessory1 = true;
				if(thune.Contains("2"))
					GameManager.Accessory2 = true;
				if(thune.Contains("3"))
					GameManager.Accessory3 = true;
			}
			
		}
		
		
		
		
		Debug.Log("BuggySettingsHandler - EXIT");
	}
	
	#endregion
	
	void ProgressBar(float progress)
	{
		_uiProgressBar.SetRelativeProgress(progress);
	}
	
	#endregion
	
	#region WebPlayerArgs
	
	
	void WebPlayerArg()
	{
		// Splits the player's source URL at '?' and then into '&'-separated key=value pairs. A
		// pair without '=' is skipped, a repeated key keeps its last value, and only the text
		// between the first and second '=' is kept, so a=b=c stores b. Values are URL-unescaped.
		string[] url = Application.srcValue.Split('?');
		
		if(url.Length>1)
		{
			string[] pairs = url[1].Split('&');
			
			foreach(string pair in pairs)
			{
				string[] membres = pair.Split('=');
				if(membres.Length > 1)
					_webPlayerArgs[membres[0]] = WWW.UnEscapeURL(membres[1]);
			}
		}
		
		
		
		
	}
	
	
	#endregion
}
