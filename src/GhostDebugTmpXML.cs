using UnityEngine;

/// <summary>
/// Built-in ghost that RaceChecker replays when the page gives no ghost address: five frames, 0.1 s
/// apart, of the buggy driving 1 m a frame along z with its four wheels, in the XML that
/// GhostRecord.Save writes.
/// </summary>
public class GhostDebugTmpXML
{
	#region Variables
	public const string _GhostXmlTmp =
		"<?xml version=\"1.0\" encoding=\"utf-16\"?><GhostRecord xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><_frameList>" +
		"<GhostFrame><t>0</t><b><px>0</px><py>0.5</py><pz>0</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></b><fl><px>-0.8</px><py>0.3</py><pz>1</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fl><fr><px>0.8</px><py>0.3</py><pz>1</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fr><bl><px>-0.8</px><py>0.3</py><pz>-1</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></bl><br><px>0.8</px><py>0.3</py><pz>-1</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></br></GhostFrame>" +
		"<GhostFrame><t>0.1</t><b><px>0</px><py>0.5</py><pz>1</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></b><fl><px>-0.8</px><py>0.3</py><pz>2</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fl><fr><px>0.8</px><py>0.3</py><pz>2</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fr><bl><px>-0.8</px><py>0.3</py><pz>0</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></bl><br><px>0.8</px><py>0.3</py><pz>0</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></br></GhostFrame>" +
		"<GhostFrame><t>0.2</t><b><px>0</px><py>0.5</py><pz>2</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></b><fl><px>-0.8</px><py>0.3</py><pz>3</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fl><fr><px>0.8</px><py>0.3</py><pz>3</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fr><bl><px>-0.8</px><py>0.3</py><pz>1</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></bl><br><px>0.8</px><py>0.3</py><pz>1</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></br></GhostFrame>" +
		"<GhostFrame><t>0.3</t><b><px>0</px><py>0.5</py><pz>3</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></b><fl><px>-0.8</px><py>0.3</py><pz>4</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fl><fr><px>0.8</px><py>0.3</py><pz>4</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fr><bl><px>-0.8</px><py>0.3</py><pz>2</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></bl><br><px>0.8</px><py>0.3</py><pz>2</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></br></GhostFrame>" +
		"<GhostFrame><t>0.4</t><b><px>0</px><py>0.5</py><pz>4</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></b><fl><px>-0.8</px><py>0.3</py><pz>5</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fl><fr><px>0.8</px><py>0.3</py><pz>5</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></fr><bl><px>-0.8</px><py>0.3</py><pz>3</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></bl><br><px>0.8</px><py>0.3</py><pz>3</pz><rx>0</rx><ry>0</ry><rz>0</rz><rw>1</rw></br></GhostFrame>" +
		"</_frameList></GhostRecord>";
	#endregion
}
