/*
 * Brakes the buggy's Rigidbody while its mesh collider is inside this trigger. OnTriggerEnter sets
 * a flag for the matching collider, FixedUpdate calls SlowDown on each physics step while it is
 * set, and OnTriggerExit clears it for any collider.
 */
using UnityEngine;

public class TriggerSlowDownRigidBody : MonoBehaviour {
	public Rigidbody	_slowDownTarget;
	private MeshCollider _colliderTarget;
	private bool		_isSlowingDown;
	public  float		_slowDownFactor = 1; 

	// Use this for initialization
	void Start () {
		_isSlowingDown = false;
		GetBuggy();
	}
	
	// Update is called once per frame
	void Update () {
		GetBuggy();
	}

	void FixedUpdate() {
		if(_isSlowingDown)
			SlowDown();
	}

	void OnTriggerEnter(Collider other) {

		if( _colliderTarget != null &&
		    _slowDownTarget	!= null	&&
		    other == _colliderTarget) {
			
			_isSlowingDown = true;
		}
	}


	void OnTriggerExit () {
		_isSlowingDown = false;
	}
	

	private void SlowDown() {
		Vector3 brake = _slowDownTarget.velocity;
		brake *= -1;
		// Velocity shrinks by _slowDownFactor * deltaTime on each step, e.g. factor 1 at 0.02 s
		// takes 10 m/s down to 9.8 m/s.
		brake *= _slowDownFactor * Time.deltaTime;
		_slowDownTarget.velocity += brake;
	}
	
	private void GetBuggy() {
		if(_slowDownTarget== null) {
			
			GameObject	player = BuggyFactory2.GetBuggy();
			
			if(player != null) {
				_slowDownTarget = player.GetComponentInChildren<Rigidbody>();
				GetCollider();
			}
			
		}
	}
	
	private void GetCollider() {
		_colliderTarget = _slowDownTarget.GetComponentInChildren<MeshCollider>();
	}

	
}
