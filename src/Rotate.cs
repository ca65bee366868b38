/*
 * Spins the object about _axe in local space at a set number of full turns per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	public Vector3 _axe = Vector3.up;
	public float _turnPerSecond = 4f; 
	private Transform _trs = null;
	private float _speed = 0f;
	
	void Start ()
	{
		_trs = transform;
		// Four turns give 1440 degrees per second; the rate is read only once, at Start.
		_speed = 360 * _turnPerSecond;
	}
	
	void Update ()
	{
		_trs.Rotate(_axe ,_speed*Time.deltaTime);
	}
}
