/*
 * Records this component's path while an animation plays. Pressing A starts the default clip at
 * _speed, and each LateUpdate samples this transform under the clip's normalized time. Each sample
 * appends a line in the format ParsePath reads and moves or creates a waypoint under
 * _objectWaypointsParent. When normalized time reads 0 again after the first sample, recording
 * stops and spare waypoints are destroyed. The next frame logs the text and hands the waypoints to
 * _waypointFromAnim.
 */
using UnityEngine;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

public class PrecalculatePath : MonoBehaviour 
{
	public float 		_speed = 50;
	
	public Animation 	_anim;
	
	public Transform 	_objectBase;
	
	public WaypointsFromAnim	_waypointFromAnim;
	public Transform			_objectWaypointsParent;
	
	#region Var
	
		private uint 							_count;
		private AnimationState 					_trackState;
		private string 							_serial = string.Empty;
		private Dictionary<float, 	Transform>	_output;
		private List<Transform> 				_list;
		private bool							_running;
		private bool 							firstDone;
		private bool 							_serializeDone;
		private bool 							_initialize;
		private bool							_listEmpty;
	
	#endregion

	#region Unity Interface
	
		void Start()
		{
			// Init var list, load the precalculate Path
			if (_objectWaypointsParent.childCount > 1)
			{
				_output 	= new Dictionary<float, 	Transform>();
				_list 		= new List<Transform>();
				
				// Waypoints are looked up by the names waypoint_1 to waypoint_N, N being the child
				// count, so children must follow that naming; a missing name adds null to the
				// list.
				for (int i = 1; i <= _objectWaypointsParent.childCount; i++)
				{
					_list.Add(_objectWaypointsParent.FindChild("waypoint_" + i));
				}
				
				_waypointFromAnim._data._controlPoints	= _list.ToArray();
				
				_listEmpty = false;
			}
			else // initialize empty
			{
				_output 	= new Dictionary<float, 	Transform>();
				_list 		= new List<Transform>();
				
				// A single child counts as empty too, so recording then creates fresh waypoints
				// instead of reusing it.
				_listEmpty = true;
			}
				
			_initialize = false;
		}
		
		void LateUpdate() 
		{
			// Setting _initialize means holding A does not restart a running recording; it is
			// cleared again once the result is handed over.
			if (Input.GetKey(KeyCode.A) && !_initialize)
			{
				_trackState	= _anim[_anim.clip.name];
				_trackState.speed = _speed;
            	
				Debug.Log("RECORDING PATH : " + _trackState.speed);
                
				_anim.wrapMode	= WrapMode.ClampForever;
				_anim.Play(_anim.clip.name);
				
				_initialize = true;
				_count		= 0;
				_running 		= true;
				
				firstDone 		= false;
				_serializeDone 	= false;
				
				// Reinit
				_serial = string.Empty;
				_output = new Dictionary<float, 	Transform>();
				
				// Static moving
				_waypointFromAnim._data._controlPoints = null;
			}
			else if (_initialize)
			{
				if (_running)
				{
					_count++;
					
					// Frames whose normalized time was already seen add nothing, though _count
					// still advances.
					if (!_output.ContainsKey(_trackState.normalizedTime))
				    {
				        // Each value is this same Transform; the dictionary only serves to spot
				        // repeated times.
				        _output.Add(_trackState.normalizedTime, transform);
						
						// Written with '.' decimals whatever the locale, as the path readers parse it.
						_serial += string.Format(CultureInfo.InvariantCulture, "{0}:{1}|{2}|{3}|{4}|{5}|{6}|{7}\n", _trackState.normalizedTime,
							transform.position.x, transform.position.y, transform.position.z,
							transform.rotation.x, transform.rotation.y, transform.rotation.z,
							transform.rotation.w);
						
						if (!_listEmpty)
						{
							// _count was incremented before this point, so sample _count goes to slot
							// _count - 1, named waypoint_<_count>.
							if (_list.Count >= _count)
							{
								Transform newWaypoint 	= _list[((int)_count) - 1];
								
								// Replace position
								newWaypoint.position		= transform.position;
								newWaypoint.rotation		= transform.rotation;
							}
							else
							{
								// Add to scene
								Transform newWaypoint 	= Instantiate(_objectBase, transform.position, transform.rotation) as Transform;
								newWaypoint.parent		= _objectWaypointsParent;
								newWaypoint.name			= "waypoint_" + _count;
								
								// Replace position
								newWaypoint.position		= transform.position;
								newWaypoint.rotation		= transform.rotation;
								
								// Add to list
								_list.Add(newWaypoint);
							}
						}
						else
						{
							// Add to scene
							Transform newWaypoint 	= Instantiate(_objectBase, transform.position, transform.rotation) as Transform;
							newWaypoint.parent		= _objectWaypointsParent;
							newWaypoint.name			= "waypoint_" + _count;
							
							// Replace position
							newWaypoint.position		= transform.position;
							newWaypoint.rotation		= transform.rotation;
							
							// Add to list
							_list.Add(newWaypoint);
						}
					}
					
					// IF founded the same key
					if (firstDone && _trackState.normalizedTime == 0.0f)
					{
						// firstDone is still false on the first recorded frame, so a start at time
						// 0 does not end the recording at once.
						_running = false;
						
						// Remove objects
						if (!_listEmpty)
						{
							// For example, with 10 stored waypoints and _count 6, indices 9 down
							// to 6 are destroyed, leaving 6.
							if (_list.Count > _count)
							{
								int len = (_list.Count - 1);
								// Trims the waypoints beyond the _count recorded, down to index
								// _count.
								for(int i = len; i >= _count; i--)
								{
									Destroy(_list[i].gameObject);
									_list.RemoveAt(i);
								}
							}
						}
					}
					
					if (!firstDone)
						firstDone = true;
				}
				else if (!_serializeDone)
				{
					Debug.Log("LENGTH : " + _count);
					
					// Runs once, on the frame after recording stops.
					_serializeDone = true;
					
					Debug.Log(_serial);
					
					_waypointFromAnim._data._controlPoints = _list.ToArray();
					
					_initialize = false;
					
					// The list now matches the scene, so a new recording reuses these waypoints.
					_listEmpty = false;
				}
			}
		}
		
	#endregion
}
