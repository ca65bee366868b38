/*
 * Moves this object every frame to the point of the waypoint path nearest the buggy, but only
 * while the waypoint source reports itself accessible.
 */
using UnityEngine;

public class AnchorToSpline : MonoBehaviour
{
	// SCRIPT REF.
	[SerializeField] private WaypointsFromAnim _waypoint = null;
	private Buggy _buggy = null;
	
	private void Start ()
	{
		_buggy = BuggyFactory2.GetBuggy().GetComponent<Buggy>();
	}
	
	private void Update ()
	{
		// The buggy is fetched again while still null, so a buggy created after Start is picked
		// up.
		if(_buggy == null)
			_buggy = BuggyFactory2.GetBuggy().GetComponent<Buggy>();
		if(_waypoint != null && _waypoint.Accessible())
		{
			transform.position = _waypoint.GetNearestPoint(_buggy.transform.position);
		}
	}	
}
