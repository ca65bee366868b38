/*
 * Saves a mesh's second UV set to an XML file named after the level and the object, and loads it
 * back onto the mesh. Init must run first, because it creates the list that Save fills and sets
 * the unique name that GetPath uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class uv2File : MonoBehaviour
{
	// PUBLIC VARIABLE.
	public List<Vector2> _uv2 = null;
	public Mesh _msh = null;
	public string _name;
	
	private void Start ()
	{
		
	}
	
	private void Update ()
	{
		
	}
	
	public void Init()
	{
		_uv2 = new List<Vector2>();
		// Objects of the same name get a number each, in the order they are set up, so each keeps
		// its own file.
		int same = 0;
		foreach (uv2File other in FindObjectsOfType(typeof(uv2File)))
			if (other != this && other.name == this.name && !string.IsNullOrEmpty(other._name))
				same++;
		// For example, three objects named Rock get uv2_Rock, uv2_Rock_1 and uv2_Rock_2, in the
		// order Init runs on them.
		_name = "uv2_" + this.name + (same > 0 ? "_" + same : "");
		
		string path = GetPath();
		Debug.Log("Init: " + path + "");
	}
	
	public void Save()
	{
		GetUV2FromMesh();
		
		string path = GetPath();
		
		Debug.Log("SAVE: " + path + "");
		
		System.Xml.Serialization.XmlSerializer tSerializer = new System.Xml.Serialization.XmlSerializer(typeof(List<Vector2>));
		// FileMode.Create replaces any existing file at the path.
		using (FileStream tFs = new FileStream(@path, FileMode.Create))
		{
		  tSerializer.Serialize(tFs, _uv2);
		}		
	}
	
	public void Load()
	{
		string path = GetPath();
		
		Debug.Log("LOAD: " + path + "");
		
		System.Xml.Serialization.XmlSerializer tSerializer = new System.Xml.Serialization.XmlSerializer(typeof(List<Vector2>));
		// FileMode.Open needs the file to exist. The loaded pairs replace the mesh's uv2 directly
		// and leave _uv2 untouched.
		using (FileStream tFs = new FileStream(@path, FileMode.Open))
		{
		  List<Vector2> data = tSerializer.Deserialize(tFs) as List<Vector2>;
		  Vector2[] dataV2 = data.ToArray();
		  _msh.uv2 = dataV2;
		}
	}
	
	public void Apply()
	{
	}
	
	public void GetUV2FromMesh()
	{
		if(_msh != null)
		{
			foreach(Vector2 v in _msh.uv2)
			{
				_uv2.Add(v);
			}
		}
	}	
	
	private string GetPath()
	{
		return Application.dataPath + "/Resources/uv2/" + Application.loadedLevelName + "_" + _name + ".xml";
	}
}
