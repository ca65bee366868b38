using UnityEngine;

public class TrackSettings : MonoBehaviour  {
	private TrackData 	_trackData;
	// Defined in track editor
	public float		_dragMultiplierXRoadFactor = 1;

	// Use this for initialization
	void Start () {
		_trackData = TrackData.GetInstance();
		// Copies the editor value into the shared track data once, at start.
		_trackData._dragMultiplierX = _dragMultiplierXRoadFactor;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
