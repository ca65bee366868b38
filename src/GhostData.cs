using UnityEngine;

/// <summary>
/// The readers of a ghost sample: the stored (rounded) values back as a position and a rotation.
/// </summary>
public partial class GhostData
{
	#region Methods
	public void GetPosition( out Vector3 v )
	{
		v = new Vector3(px, py, pz);
	}
	
	public void GetRotation( out Quaternion q )
	{
		q = new Quaternion(rx, ry, rz, rw);
	}
	#endregion
}
