using UnityEngine;
using System.IO;

/// <summary>
/// Creates each listed folder under Application.dataPath; folders that already exist are left as
/// they are.
/// </summary>
public class setupProjectDirectory : MonoBehaviour
{
	// INSPECTOR VARIABLE.
	public string[] _directoryList;
	
	// PRIVATE VARIABLE.
	private string _projectDirectory;
	
	private void Start ()
	{
		// PATH OF THE DATA DIRECTORY.
		_projectDirectory = Application.dataPath;
		
		// ADD / AT END OF PATH.
		_projectDirectory += "/";
		
		// LOG PATH IN CONSOLE.
		Debug.Log("_projectDirectory: " + _projectDirectory + "");
		
		// FOR EACH DIRECTORY TO CREATE.
		foreach(string name in _directoryList)
		{
			// CREATE IT !
			Directory.CreateDirectory(_projectDirectory + name);
		}
	}
	
	private void Update ()
	{
		
	}
}
