using UnityEngine;

public class DustToggle : MonoBehaviour {
	
	public BuggyDustFX _dustFX;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Any contact turns dust on, and any exit turns it off even if other contacts remain.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		_dustFX._showParticle = true;
	}
	
	void OnTriggerExit(Collider other) {
		_dustFX._showParticle = false;
	}
	
	void OnCollisionEnter(Collision other) {
		_dustFX._showParticle = true;
	}
	
	void OnCollisionExit(Collision other) {
		_dustFX._showParticle = false;
	}
}
