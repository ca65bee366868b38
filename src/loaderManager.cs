/*
 * Logs the race choices held by GameManager, then loads the scene for the chosen track
 * asynchronously, while Update feeds the load progress to the loading bar.
 */
using UnityEngine;
using System.Collections;

public class loaderManager : MonoBehaviour
{
	public GuiLoaderIos _gui;
	private AsyncOperation async;
	
	private void Start ()
	{
		Debug.Log("loaderManager - Start - ENTER");
		// Reading these properties creates the GameManager if it does not exist yet.
		Debug.Log("" + GameManager.Buggy + "");
		Debug.Log("" + GameManager.Accessory1 + "");
		Debug.Log("" + GameManager.Accessory2 + "");
		Debug.Log("" + GameManager.Accessory3 + "");
		Debug.Log("" + GameManager.Track + "");
		StartCoroutine("LoadLevel");
		Debug.Log("loaderManager - Start - EXIT");
	}
	
	private IEnumerator LoadLevel()
	{
		// Tracks other than the three checked below keep this default, "jungle".
		string level = "jungle";
		Debug.Log("loaderManager - Start - LoadLevel coroutine start");
		if(GameManager.Track == GuiRace.RACE.DESERT)
		{
			Debug.Log ("DESERT");
			level = "desert";
		}
		else if(GameManager.Track == GuiRace.RACE.JUNGLE)
		{
			Debug.Log ("JUNGLE");
			level = "jungle";			
		}
		else if(GameManager.Track == GuiRace.RACE.CITY)
		{
			Debug.Log ("CITY");
			level = "city";		
		}		
		async = Application.LoadLevelAsync(level);
		yield return async;
		Debug.Log("loaderManager - Start - LoadLevel coroutine end");
	}
	
	private void Update ()
	{
		// async stays null until the coroutine has started the load, so the bar is only driven
		// after that point.
		if(_gui != null && async != null)
		{
			_gui._loadingBar.SetRelativeProgress(async.progress);
			Debug.Log("progress: " + (async.progress*100) + "");
		}
	}
}
