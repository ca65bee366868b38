/*
 * Calls Repositioning on the player's Buggy when its mesh collider enters this trigger. The Buggy
 * and its MeshCollider are fetched from BuggyFactory2.GetBuggy() in Start and in each Update until
 * found; until then, entries are ignored.
 */
using UnityEngine;

public class TriggerRespawnBuggy : MonoBehaviour {
	public Buggy		_buggyTarget;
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
		    _buggyTarget	!= null	&&
		   other == _colliderTarget) {
			
			_buggyTarget.Repositioning();
		}
	}

	private void GetBuggy() {
		if(_buggyTarget == null) {

			GameObject	player = BuggyFactory2.GetBuggy();

			if(player != null) {
				_buggyTarget = player.GetComponentInChildren<Buggy>();
				GetCollider();
			}

		}
	}

	private void GetCollider() {
		_colliderTarget = _buggyTarget.GetComponentInChildren<MeshCollider>();
	}
}
