/*
 * Static helpers that find a named descendant, format race times, speeds and lap counts, swap the
 * buggy followed by the main camera, and read query arguments from the web player's URL.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ToolBox
{
	/// <summary>
	/// The search is depth-first: each child is compared by name and, if it does not match,
	/// searched in turn. The parent itself is never compared, and null is returned when nothing
	/// matches.
	/// </summary>
	public static GameObject GetChildByName(GameObject _goParent, string _strChildName)
		{
			Transform parent = _goParent.transform;
			GameObject child = null;
			foreach (Transform leaf in parent)
			{
				if (child == null && leaf.gameObject.name == _strChildName)
				{                
					child = leaf.gameObject;
					return child;
				}
				else
				{
					// Once a deeper match has been found, later siblings are neither matched nor searched.
					if (child == null)
					{
						child = ToolBox.GetChildByName(leaf.gameObject, _strChildName);
					}
				}
			}
			return child;
		}
	
	public static string FormatSecondToChrono(float _fSeconde)
	{
		TimeSpan t = TimeSpan.FromSeconds( _fSeconde );
		// Above one hour the result is hours:minutes:seconds; otherwise it is
		// minutes:seconds:milliseconds, for example 75.5 gives "01:15:500".
		if(_fSeconde > 3600)
		{
			return string.Format("{0:D2}:{1:D2}:{2:D2}",t.Hours,t.Minutes,t.Seconds);
		}
		return string.Format("{0:D2}:{1:D2}:{2:D3}",t.Minutes,t.Seconds,t.Milliseconds);	
	}
	
	public static string FormatMeterPerSecToKilometerPerHour(float _fMeterPerSec)
	{
		// The value is floored after converting, for example 9.9 m/s becomes 35.64 and shows "35
		// Km/h".
		int iOut = Mathf.FloorToInt(_fMeterPerSec*3.6f);
		string strOut = string.Empty + iOut +" Km/h";
		return strOut;
	}
	
	public static string FormatNumberTour(int tour, int nombreTour)
	{
		
		return string.Empty + tour + "/" + nombreTour;
	}
	
	public static GameObject SetCameraFollowToPostRaceBuggy(GameObject buggy)
	{
		Camera cam = Camera.main;
		
		BuggyCameraFollow behavior = cam.GetComponent<BuggyCameraFollow>();
		GameObject lastBuggy = behavior._buggyFollow;
		behavior.CameraOnBuggy(buggy);		
		
		return lastBuggy;
	}
	
	public static void WebPlayerArg(ref Dictionary<string,string> data)
	{
		// Only the text after the first '?' is read. Each pair needs an '=' and a unique key,
		// because Dictionary.Add throws on a repeated key. For example, "?a=1&b=x%20y" adds a→"1"
		// and b→"x y".
		string[] url =  Application.srcValue.Split('?');
		if(url.Length > 1)
		{
			string[] keys = url[1].Split('&');
			foreach(string _key in keys)
			{
				string[] keyValue =_key.Split('=');
				data.Add(keyValue[0],WWW.UnEscapeURL(keyValue[1]));
			}
		}
	}
}
