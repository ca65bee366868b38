/*
 * Moves a reticle over a minimap to mirror a target's ground position and heading. It refreshes at
 * most _updateCountBySecond times a second and picks up the factory's buggy while no target is
 * set.
 */
using UnityEngine;

public class Minimap : MonoBehaviour 
{
	public		GameObject		_target;
	public		GameObject		_reticle;
	public		float			_scaleWorld;
	public		float			_scaleReticle;
	public		float			_updateCountBySecond;
	
	private 	Transform		_trs;
	private		Transform		_trsTarget;
	private 	Transform		_trsReticle;
	private		Vector3			_reticlePostion;
	private		Vector3			_reticleDirection;
	private		float			_tick;
	
	
	void Start () 
	{
		_trs = transform;
		if ( _target != null )
		{
			_trsTarget = _target.transform;
		}
		
		_trsReticle = _reticle.transform;
		
		// Zero would make the interval infinite, so the rate falls back to one update per second.
		if ( _updateCountBySecond == 0.0f )
		{
			_updateCountBySecond = 1.0f;	
		}
		_tick = 1.0f/_updateCountBySecond;
	}
	
	void Update () 
	{
		if ( _target != null )
		{
			// Reset to one before scaling, so _scaleReticle is applied once per frame instead of
			// compounding.
			_trsReticle.localScale = Vector3.one;
			if ( _tick <= 0.0f )
			{
				UpdatePosition();
				UpdateRotation();
				ApplyTransformation();
				_tick = 1.0f/_updateCountBySecond;
			}
			else
			{
				_tick -= Time.deltaTime;
			}
			_trsReticle.localScale *= _scaleReticle;
		}
		else
		{
			_target = BuggyFactory2.GetBuggy();
			if ( _target != null )
			{
				_trsTarget = _target.transform;
			}
		}
	}
	
	void UpdatePosition()
	{
		_reticlePostion = _trsTarget.position;
		// Maps world units to minimap units and then into the minimap's space: with _scaleWorld
		// 100, a target at (500, 0, -200) lands at local (5, 0, -2). The height is then fixed at
		// 0.1.
		_reticlePostion *= 1.0f/_scaleWorld;
		_reticlePostion = _trs.TransformPoint( _reticlePostion );
		_reticlePostion.y = 0.1f;
	}
	
	void UpdateRotation()
	{
		_reticleDirection = _trsTarget.forward;
		// The two cross products with up project forward onto the horizontal plane and drop any
		// pitch.
		Vector3 cross = Vector3.Cross(Vector3.up, _reticleDirection );
		_reticleDirection = Vector3.Cross(cross, Vector3.up);
		_reticleDirection = _trs.TransformDirection( _reticleDirection );
	}
	
	void ApplyTransformation()
	{
		_trsReticle.position = _reticlePostion;
		_trsReticle.forward = _reticleDirection;
	}
}
