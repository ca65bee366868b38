/*
 * Downloads a level's asset bundle through a single loader object that is created on demand and
 * kept across level loads. Callers set the static _sceneData and then call GetScene. The download
 * coroutine raises the start event, frees any previous bundle, and fetches
 * "<_url>/scene/w_<name>.unity3d" through the cache keyed by _buildVersion. It then raises either
 * the error event or the OK event. WebSceneData maps the three scene names to ids 1 to 3.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class WebSceneData
{
	public string _url;
	public string _sceneName;
	public int _buildVersion;
	
	public int SceneId
	{
		get
		{
			// Unknown names are logged as errors and give -1.
			if(_sceneName == "desert")
			{
				return 1;
			}
			else if(_sceneName == "jungle")
			{
				return 2;
			}
			else if(_sceneName == "city")
			{
				return 3;
			}
			else
			{
				Debug.LogError("WebSceneData - Unknown scene: " + _sceneName + "");
				return -1;
			} 
		}
		set
		{
			// Any id other than 1 to 3 falls back to "desert", so the setter always leaves a known
			// name.
			switch(value)
			{
				case 1:
					_sceneName = "desert"; 
					Debug.Log("scene: " + _sceneName + "");
					break;
				case 2:
					_sceneName = "jungle"; 
					Debug.Log("scene: " + _sceneName + "");
					break;
				case 3:
					_sceneName = "city"; 
					Debug.Log("scene: " + _sceneName + "");
					break;
				default:
					_sceneName = "desert";
					Debug.Log("scene default: " + _sceneName + "");
					break;
			}
		}
	}
	
}

public class WebSceneLoader : MonoBehaviour
{
	public static WebSceneData _sceneData;
	public static string _downloadSceneName;
	private static WebSceneLoader _instance;
	
	public static event BaseEvent _evtSceneOK;
	public static event BaseEvent _evtSceneError;
	public static event BaseEvent _evtSceneDownloadStart;
	
	public static WWW _downloadScene;
	
	private static void CheckInstance()
	{
		if(_instance == null)
        {
            GameObject ld = new GameObject("DynamicWebSceneLoader");
            _instance = ld.AddComponent<WebSceneLoader>();
            // The loader object is kept across level loads, so the coroutine and the static bundle
            // reference outlive the scene that started them.
            DontDestroyOnLoad(_instance.transform.gameObject);        
        }
	}
	
	public static WebSceneLoader GetWebSceneLoader()
	{
		WebSceneLoader.CheckInstance();
		return _instance;
	}
	
	
	private void OnDestroy()
	{
		print("WebSceneLoader - OnDestroy - ENTER");
		if(_downloadScene != null)
		{
			print("WebSceneLoader - OnDestroy - Unload");
			print("WebSceneLoader - OnDestroy - Unload //");
		}
		print("WebSceneLoader - OnDestroy - EXIT");
	}
	
	public static void GetScene()
	{
		WebSceneLoader.CheckInstance();
		_instance.StartCoroutine (_instance.Download());
	}
	
	public IEnumerator Download()
	{
		if(_evtSceneDownloadStart != null)
		{
			_evtSceneDownloadStart();	
		}
		
		// The bundle of the last download is released first: a bundle cannot be loaded twice.
		if(_downloadScene != null)
		{
			if(_downloadScene.assetBundle != null)
				_downloadScene.assetBundle.Unload(false);
			_downloadScene.Dispose();
		}
		
		string url = _sceneData._url + "/scene/w_" + _sceneData._sceneName + ".unity3d";
		// A cached copy with the same version is reused; a new _buildVersion forces a fresh
		// download.
		_downloadScene = WWW.LoadFromCacheOrDownload(url,_sceneData._buildVersion);
		yield return _downloadScene;
		
		if(_downloadScene.error != null)
		{
			Debug.Log("Download error: " + _downloadScene.error + "");
				
			if(_evtSceneError != null)
			{
				_evtSceneError();	
			}
			yield break;
		}
		
			
		// The bundle stays loaded while its level may be loaded, until the next download.
		AssetBundle sceneBundle = _downloadScene.assetBundle;
		sceneBundle.LoadAll();
			
		if(_evtSceneOK != null)
		{
			_evtSceneOK();	
		}
	}
}
