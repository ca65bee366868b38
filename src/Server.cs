using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's web service client. One instance kept across level loads, as WebSceneLoader does.
/// Each request is a form posted to the dispatch address with its service name; each XML answer
/// becomes a dictionary (element name to its text, and `service`: the request's service) passed once to
/// receivedHandler; a failed request passes its error as mess_err.
/// </summary>
public class Server : MonoBehaviour
{
	#region VariableDeclarations
	
	private static Server	_instance;
	
	public event ReceivedEvent	receivedHandler;
	
	public bool		_isInit;
	
	private string	_url;
	private string	_appKey;
	
	#endregion
	
	#region Members
	
	public static Server getInstance()
	{
		if(_instance == null)
		{
			GameObject go = new GameObject("DynamicServer");
			_instance = go.AddComponent<Server>();
			DontDestroyOnLoad(go);
		}
		return _instance;
	}
	
	/// <summary>
	/// url is the init address; its `service` parameter is replaced by each request's service.
	/// </summary>
	public void init(string url, string appKey)
	{
		_url = url;
		_appKey = appKey;
		_isInit = false;
		sendRequest("init", new Dictionary<string, string>(), false);
	}
	
	/// <summary>
	/// Every caller passes false as the last argument; nothing depends on it.
	/// </summary>
	public void sendRequest(string service, Dictionary<string, string> data, bool secure)
	{
		WWWForm form = new WWWForm();
		form.AddField("key", _appKey);
		foreach(KeyValuePair<string, string> pair in data)
			form.AddField(pair.Key, pair.Value);
		
		string url = Regex.Replace(_url, "([?&]service=)[^&]*", "${1}" + service);
		StartCoroutine(Send(service, new WWW(url, form)));
	}
	
	private IEnumerator Send(string service, WWW www)
	{
		yield return www;
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data["service"] = service;
		if(www.error != null)
		{
			Debug.LogError("Server - " + service + ": " + www.error);
			data["mess_err"] = www.error;
			if(receivedHandler != null)
				receivedHandler(data);
			yield break;
		}
		
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(www.text);
		foreach(XmlNode node in doc.DocumentElement.ChildNodes)
		{
			if(node is XmlElement)
				data[node.Name] = node.InnerText;
		}
		
		if(service == "init")
			_isInit = true;
		
		if(receivedHandler != null)
			receivedHandler(data);
	}
	
	#endregion
}
