using UnityEngine;

public class BuggyCameraFront : MonoBehaviour
{
	public Transform 	_position;
	private Transform	_trs;
	
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Sur le Start().
	/// </summary>
	private void Start ()
	{
		_trs = transform;
	}
	
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Sur le Update().
	/// </summary>
	private void Update ()
	{
		// The camera copies only the anchor's position, never its rotation, each frame.
		_trs.position = _position.position;
	}
}
