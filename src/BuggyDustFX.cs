/*
 * Spawns one copy of a dust particle prefab and keeps its emission off until a buggy is found
 * through BuggyFactory2.GetBuggy. Then, each frame, the effect follows the buggy at _offset in the
 * buggy's local space and emits only while a wheel is grounded, speed exceeds _minSpeed and
 * _showParticle is set.
 */
using UnityEngine;

/// <summary>
/// This is used to create dust tiretrace behind buggy.
/// </summary>
public class BuggyDustFX : MonoBehaviour
{
	public 		GameObject 	_particlePrefab;
	
	public 		float 		_minSpeed;
	
	private 	GameObject 	_particle;
	private 	ParticleSystem _ps;
	
	public 		Vector3		_offset;
	
	private		float		_showTime;

	private		Buggy 		_buggyTarget;
	private		Car	 		_car;
	
	public		bool		_showParticle = true;
	
	private void Start ()
	{
		_particle 			= Instantiate(_particlePrefab) as GameObject;
		_particle.name 		= "__DustBuggy";
		_ps					= _particle.GetComponentInChildren<ParticleSystem>();
		// The system stays playing; Show and Hide only toggle emission.
		_ps.Play();
		_ps.enableEmission  = false;
		_buggyTarget = null;
		_showTime= 0;
	}

	private void Update()
	{
		//no target, so we set one
		if(_buggyTarget == null)
		{
			//retrieve the target
			GameObject go = BuggyFactory2.GetBuggy();

			if(go != null)
			{
				//we retrieve the target script
				_buggyTarget = go.GetComponentInChildren<Buggy>();
				_car = go.GetComponentInChildren<Car>();
			}
		}
		else if(_showParticle)
		{
			if(_car.WheelIsGround() == true)
			{
				if(_buggyTarget.GetSpeed() > _minSpeed)
					Show();
				else
					Hide();

			}
			else
				Hide();
		}
		else
			Hide();
	}

	//show particle
	private void Show()
	{
		// _showTime counts continuous showing and is reset by Hide.
		_showTime += Time.deltaTime;

		_particle.transform.position = _buggyTarget.transform.position + _buggyTarget.transform.TransformDirection(_offset);
		_particle.transform.rotation = _buggyTarget.transform.rotation;
		
		_ps.enableEmission 			 = true;
	}

	//hide particle
	private void Hide()
	{
		_showTime = 0;
		_ps.enableEmission = false;
	}
}
