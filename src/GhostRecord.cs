/*
 * Data model for a ghost recording. A GhostRecord holds timestamped frames, each with a position
 * and rotation for the body and four wheels, and round-trips them through XML with Save and Load.
 * The write-only setters quantize values before storing them in public fields.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class GhostData
{
	public float	px, py, pz;
	public float	rx, ry, rz, rw;
	
	public GhostData()
	{
		px = py = pz = 0.0f;
		rx = ry = rz = 0.0f;
		// Identity rotation, so an unset pose is still valid.
		rw = 1.0f;
	}
	
	public void GetData( out Vector3 v, out Quaternion q )
	{
		GetPosition( out v );
		GetRotation( out q );
	}
	
	/// <summary>
	/// Write-only, so XmlSerializer skips this property and writes only the px to rw fields. Values
	/// are floored to 0.1 units: 1.27 becomes 1.2 and -1.23 becomes -1.3, because Floor rounds
	/// toward negative infinity.
	/// </summary>
	public Vector3 _position
	{
		set
		{
			px = value.x;
			py = value.y;
			pz = value.z;
			
			// round
			float round = 10.0f;
			px = Mathf.Floor(px*round)/round;
			py = Mathf.Floor(py*round)/round;
			pz = Mathf.Floor(pz*round)/round;
		}
	}
	
	public Quaternion _rotation
	{
		set
		{
			rx = value.x;
			ry = value.y;
			rz = value.z;
			rw = value.w;
			
			//round
			float round = 1000.0f;
			// Each component is floored to 0.001, so 0.7071 becomes 0.707.
			rx = Mathf.Floor(rx*round)/round;
			ry = Mathf.Floor(ry*round)/round;
			rz = Mathf.Floor(rz*round)/round;
			rw = Mathf.Floor(rw*round)/round;
		}
	}
	
	public void Log()
	{ 
	}
}

[Serializable]
public class GhostFrame
{
	public float	t;
	public GhostData	b, fl, fr, bl, br;
	
	public GhostFrame()
	{
		b = new GhostData();
		fl = new GhostData();
		fr = new GhostData();
		bl = new GhostData();
		br = new GhostData();
	}
	
	public void Log()
	{
		b.Log();
		fl.Log();
		fr.Log();
		bl.Log();
		br.Log();
	}
};

[Serializable]
public class GhostBuggySetup
{
	public Transform	_buggy;
	public Transform	_wheelFrontLeft;
    public Transform	_wheelFrontRight;
    public Transform	_wheelBackLeft;
    public Transform	_wheelBackRight;
};

[XmlRootAttribute("GhostRecord")]
public class GhostRecord
{
	[XmlArrayAttribute("_frameList"), XmlArrayItemAttribute("GhostFrame")]
    public List<GhostFrame>	_frameList;
	
	public GhostRecord()
	{
		_frameList = new List<GhostFrame>();
	}
	
	public string Save()
	{
		string save = string.Empty;
		XmlSerializer serialize = new XmlSerializer( typeof(GhostRecord) );
		using ( StringWriter sw = new StringWriter() )
		{
        		serialize.Serialize(sw, this);
				save = sw.ToString();
				// Clean
				save = save.Replace(" ", string.Empty );
				// Stripping every space also joins the declaration's and root's attributes, so the
				// last three calls put a space back before version, encoding and xmlns and the
				// output still parses.
				save = save.Replace("\n", string.Empty );
				save = save.Replace("\r", string.Empty );
				save = save.Replace("\t", string.Empty );
				save = save.Replace("version", " version" );
				save = save.Replace("encoding", " encoding" );
				save = save.Replace("xmlns", " xmlns" );
		}
		
		return save;
	}
	
	public static GhostRecord Load( string xml )
	{
		XmlSerializer serialize = new XmlSerializer( typeof(GhostRecord) );
		XmlReaderSettings settings = new XmlReaderSettings();
		// DTDs are rejected and no resolver is set, so no external entities are loaded while
		// parsing.
		settings.ProhibitDtd = true;
		settings.XmlResolver = null;
		using ( TextReader tr = new StringReader(xml) )
		using ( XmlReader reader = XmlReader.Create(tr, settings) )
		{
			// The as cast yields null only when the result is not a GhostRecord; malformed XML
			// throws InvalidOperationException instead.
			return serialize.Deserialize(reader) as GhostRecord;
		}
	}
}
