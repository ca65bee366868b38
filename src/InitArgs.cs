/*
 * Holds the start-up settings of a web game: init and ghost URLs plus buggy, track and ghost
 * identifiers. The constructor supplies defaults. Init then overwrites each field from a
 * query-string dictionary, but only when running as a web player and only for keys that are
 * present. A missing key keeps its default and logs a warning. Being serializable lets Unity show
 * and store the public fields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InitArgs
{

	public InitArgs(string urlInit, string idBuggy, string idTrack, string idGhostFriend, string enumGhostType)
	{
		_urlInit = urlInit;
		// No ghost URL is taken as an argument; it starts empty and can only come from the
		// url_ghost key.
		_urlGhost = string.Empty;
		_idBuggy = idBuggy;
		_idTrack = idTrack;
		_idGhostFriend = idGhostFriend;
		_enumGhostType = enumGhostType;
	}
	
	#region VariableDeclaration
	
	public string _urlInit;
	public string _urlGhost;
	
	public string _idTrack;
	public string _idBuggy;
	public string _idGhostFriend;
	public string _enumGhostType;
	
	#endregion
	
	public void Init(System.Collections.Generic.Dictionary<string,string> parameters)
	{
		// Outside the web player the constructor defaults stay unchanged.
		if(Application.isWebPlayer)
		{
			Debug.Log("WebPlayer");
			
			//Query String
			
			TestKey("url_init",ref _urlInit,parameters);
			Debug.Log("_urlInit: "+_urlInit);
			
			TestKey("url_ghost",ref _urlGhost,parameters);
			Debug.Log("_urlGhost: "+_urlGhost);
			
			TestKey("buggy",ref _idBuggy,parameters);
			Debug.Log("_idBuggy: "+_idBuggy);
			
			TestKey("track",ref _idTrack,parameters);
			Debug.Log("_idTrack: "+_idTrack);
			
			TestKey("ghost_friend_id",ref _idGhostFriend,parameters);
			Debug.Log("_idGhostFriend: "+_idGhostFriend);
			
			TestKey("ghost",ref _enumGhostType,parameters);
			Debug.Log("_enumGhostType: "+_enumGhostType);
			

		}
	}
	
	#region Web Player Params
	
	/// <summary>
	/// Copies the value through the ref argument when the key exists and returns true; otherwise
	/// the member keeps its old value and false is returned, which callers here ignore.
	/// </summary>
	private bool TestKey(string key, ref string membre, System.Collections.Generic.Dictionary<string,string> parameters)
	{
		
		if(parameters.ContainsKey(key))
		{
			membre = parameters[key]; 
			return true;
		}
		
		Debug.LogWarning("key("+key+") not found");
		return false;
	}
	
	#endregion
	
}
