/*
 * Changes the buggy's wheel friction while its mesh collider is inside this trigger and restores
 * the default when it leaves. Colliders other than the buggy's are ignored.
 */
using UnityEngine;

public class TriggerDriftCar : MonoBehaviour {
	public Car			_driftTarget;
	private MeshCollider _colliderTarget;

	// Use this for initialization
	void Start () {
		GetBuggy();
	}
	
	// Update is called once per frame
	void Update () {
		GetBuggy();
	}

	void OnTriggerEnter(Collider other) {
		if( _colliderTarget != null &&
		   _driftTarget	!= null	&&
		   other == _colliderTarget) {

			_driftTarget.UpdateWhellFriction(2,1);
		}
	}	

	void OnTriggerExit(Collider other) {

		if( _colliderTarget != null &&
		   _driftTarget	!= null	&&
		   other == _colliderTarget) {
			
			_driftTarget.DefaultWhellFriction();
		}
	}

	private void Drift () {


	}	

	private void GetBuggy() {
		// The lookup runs only until a Car is found; while GetBuggy returns null, nothing is set
		// and both trigger handlers do nothing.
		if(_driftTarget == null) {
			
			GameObject	player = BuggyFactory2.GetBuggy();
			
			if(player != null) {
				_driftTarget = player.GetComponentInChildren<Car>();
				GetCollider();
			}
			
		}
	}
	
	private void GetCollider() {
		_colliderTarget = _driftTarget.GetComponentInChildren<MeshCollider>();
	}
}
