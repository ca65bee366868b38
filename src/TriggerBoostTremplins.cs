/*
 * Speeds up the player's buggy while its mesh collider is in contact with this object's collider.
 * The Rigidbody and MeshCollider are looked up from BuggyFactory2.GetBuggy() in Start and in every
 * Update until they are found. OnCollisionEnter arms a flag for the matching collider,
 * OnCollisionStay boosts on each contact frame while the flag is set, and OnCollisionExit clears
 * it for any collider.
 */
using UnityEngine;

public class TriggerBoostTremplins : MonoBehaviour {
	public Rigidbody	_boostTarget;
	private MeshCollider _colliderTarget;
	private bool		_isBoost;
	public  float		_boostFactor = 1; 

	// Use this for initialization
	void Start () {
		_isBoost = false;
		GetBuggy();
	}

	// Update is called once per frame
	void Update () {
		GetBuggy();
	}

	void OnCollisionEnter(Collision other) {

		if( _colliderTarget != null &&
		    _boostTarget	!= null	&&
		    other.collider == _colliderTarget) {

			_isBoost = true;
		}
	}

	void OnCollisionStay () {
		if(_isBoost)
			BoostTremplin();
	}
		
	void OnCollisionExit () {
		_isBoost = false;
	}

	
	private void BoostTremplin() {
		Vector3 boost = _boostTarget.velocity;

		// Adds the current velocity times _boostFactor * deltaTime, e.g. factor 1 at 0.02 s raises
		// 10 m/s to 10.2 m/s.
		boost *= _boostFactor * Time.deltaTime;
		_boostTarget.velocity += boost;
	}

	private void GetBuggy() {
		if(_boostTarget == null) {

			GameObject	player = BuggyFactory2.GetBuggy();

			if(player != null) {
				_boostTarget = player.GetComponentInChildren<Rigidbody>();
				GetCollider();
			}

		}
	}
	
	private void GetCollider() {
		_colliderTarget = _boostTarget.GetComponentInChildren<MeshCollider>();
	}
}
