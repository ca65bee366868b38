using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs Save or Load on every mesh that has a second UV channel, _stepSize objects per frame, to
/// spread the file access over several frames.
/// </summary>
public class uv2Manager : MonoBehaviour
{
	// PUBLIC VARIABLE.
	public ACTION _action = ACTION.IDLE;
	
	// PRIVATE VARIABLE.
	public GameObject[] _objList = null;
	private List<uv2File> _uv2List = null;
	private uv2File[] _uv2ListToProcess = null;
	private int _counter = 0;
	
	// INSPECTOR VARIABLE.
	public int _stepSize = 10;// amount of work per frame. Decrease if necessary.

	public enum ACTION{
		IDLE,
		SAVE,
		LOAD
	}
	
	private void Start ()
	{
		_uv2List = new List<uv2File>();
		_counter = 0;
		
		foreach(GameObject _obj in _objList)
		{
			MeshFilter[] mshList = _obj.GetComponentsInChildren<MeshFilter>();
			foreach(MeshFilter m in mshList)
			{
				GameObject cur = m.gameObject;
				// Reading m.mesh creates a copy of the mesh for this renderer, while the data is
				// taken from sharedMesh.
				if(m.mesh.uv2.Length > 0)
				{
					uv2File uv2 = cur.AddComponent<uv2File>();
					uv2._msh = m.sharedMesh;
					uv2.Init();
					_uv2List.Add(uv2);
				}
			}
		}
		
		_uv2ListToProcess = new uv2File[_uv2List.Count];
		_uv2ListToProcess = _uv2List.ToArray();
	}
	
	private void Update ()
	{
		// With 25 files and a step of 10, frames process 0 to 9, 10 to 19, then 20 to 24; nothing
		// is counted while idle.
		int iStep = _counter + _stepSize;
		if(_counter < _uv2List.Count && _action != ACTION.IDLE)
		{
			for (int i=_counter; i<iStep; i++)
		    {
				if(i < _uv2List.Count)
				{
					if(_action == ACTION.LOAD)
					{
						_uv2ListToProcess[i].Load();
					}	
					else if(_action == ACTION.SAVE)
					{
						_uv2ListToProcess[i].Save();
					}		
				}
		    }
		    _counter += _stepSize;
		}	
	}	
}
