/*
 * Plays a particle effect at the player's buggy while it moves through this trigger faster than 5
 * units per second. Start creates one instance of the prefab, stops it and parks it 100 units
 * below the origin. The first trigger entry looks up the Buggy, its MeshCollider and the Car.
 * Enter and Stay move the effect to the buggy, and Exit stops it.
 */
using UnityEngine;

public class TriggerParticle : MonoBehaviour {
	public GameObject _particlePrefab;
	public Vector3	  _offset;
	
	private GameObject  _particle;
	private Buggy 		_buggyTarget;
	private MeshCollider _colliderTarget;
	private Car			_car;
	private ParticleSystem	_ps;

	// Use this for initialization
	void Start () {
		_particle = GameObject.Instantiate(_particlePrefab) as GameObject;
		_ps = _particle.GetComponentInChildren<ParticleSystem>();
		_ps.Stop();
		_particle.transform.position = Vector3.up * -100;

		_buggyTarget = null;
	}
	
	// Update is called once per frame
	void Update () {

	}


	void OnTriggerEnter(Collider other) {
		if(_buggyTarget == null) {
			GameObject	player = BuggyFactory2.GetBuggy();
			
			if(player != null) {
				_buggyTarget = player.GetComponentInChildren<Buggy>();
				_colliderTarget = _buggyTarget.GetComponentInChildren<MeshCollider>();
				_car = player.GetComponentInChildren<Car>();
			}
		}

		if( _colliderTarget != null &&
		    _buggyTarget != null &&
		    other == _colliderTarget &&
		    _car.rigidbody.velocity.sqrMagnitude > 25 ) {
			// _offset is in the buggy's local axes; TransformDirection turns it into world space
			// so the effect follows the buggy's heading.
			_particle.transform.position =  _buggyTarget.transform.position + _buggyTarget.transform.TransformDirection(_offset);

			_particle.transform.rotation = _buggyTarget.transform.rotation;
			_ps.Play();
		}
	}	

	void OnTriggerStay(Collider other) {
		if( _colliderTarget != null &&
		    _buggyTarget != null &&
		    other == _colliderTarget) {

			// A squared speed above 25 means a speed above 5, compared without a square root; a
			// slower buggy stops the effect.
			if(_car.rigidbody.velocity.sqrMagnitude > 25) {
				
				_particle.transform.position =  _buggyTarget.transform.position + _buggyTarget.transform.TransformDirection(_offset);
				
				_particle.transform.rotation = _buggyTarget.transform.rotation;

				// Play is called only when the effect is not already playing.
				if(!_ps.isPlaying)
					_ps.Play();
			} else {
				_ps.Stop();

			}
		}
	}
		

	/// <summary>
	/// Stops the effect when any collider leaves, not only the buggy's.
	/// </summary>
	void OnTriggerExit(Collider other) {
		_ps.Stop();
	}
}
