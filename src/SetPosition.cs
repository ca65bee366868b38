/*
 * Copies the target's world position onto this object every frame; _target must be set.
 */
using UnityEngine;

public class SetPosition : MonoBehaviour
{
	public Transform _target = null;
	private Transform _trs = null;
	
	private void Start ()
	{
		_trs = transform;
	}
	
	private void Update ()
	{
		_trs.position = _target.position;
	}
}
